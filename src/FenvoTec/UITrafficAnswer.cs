/*
 * Runs a three-option answer panel for a quiz round. The constructor binds buttons A, B and C to
 * slots 0–2, each with its result icon and option label, and hooks one press handler to all three.
 * StartQuestion2 fills the labels from _fight.Question, restores the buttons and clears the icons.
 * A press locks the other options, writes the 1-based choice into _fight.Answer and sends it.
 * ShowAnswerResult then marks that choice right or wrong, and ShowCorrectAnswer leaves only the
 * correct button visible. Stage and DarenFight are fetched once from CommonObject, and every
 * method uses them.
 */
namespace FenvoTec
{
    using UnityEngine;
    using System.Collections;

    public class UITrafficAnswer : ViewPageBase
    {
        //答对时选项选择后所出现的图示名稱
        private const string ANSWER_CORRECT_SPRITE_NAME = "ICON_right";
        //答错时选项选择后所出现的图示名稱
        private const string ANSWER_ERROR_SPRITE_NAME = "ICON_wrong";
        #region - "Constructor"
        /// <summary>
        /// Lookup order fixes the mapping: Button_A is slot 0 and answer 1, Button_B is slot 1 and
        /// answer 2, Button_C is slot 2 and answer 3. Each button needs an "Icon_right" child and
        /// an "L01" child with a UILabel, or the Find chains throw.
        /// </summary>
        public UITrafficAnswer(GameObject view) : base(view)
        {
            //記錄現在場關情況
            _stage = CommonObject<Stage>.Object;
            //記錄交通工具比賽管理器
            _fight = CommonObject<DarenFight>.Object;
            //抓畫面元件
            UIControl.GetObject(transform, "Button_A", out _GoButtons[0]);
            UIControl.GetObject(transform, "Button_B", out _GoButtons[1]);
            UIControl.GetObject(transform, "Button_C", out _GoButtons[2]);
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                //初始化按鈕可視動畫
                var tween = _GoButtons[i].AddComponent<TweenScale>();
                // The tween starts from the button's scale at construction. ShowAnswerButtons
                // later resets localScale to this same from value, so the button returns to its
                // starting size each round. The tween stays disabled until ShowCorrectAnswer
                // enables it.
                tween.from = _GoButtons[i].transform.localScale;
                tween.to = new Vector3(1f, 1f, 0f);
                tween.duration = 0.2f;
                tween.enabled = false;
                //紀錄結果回答畫面
                _GoAnswers[i] = _GoButtons[i].transform.Find("Icon_right").gameObject;
                //抓選項文字的 Label 元件
                _labOptions[i] = _GoButtons[i].transform.Find("L01").GetComponent<UILabel>();
                //綁定選項依鈕事件
                UIEventListener.Get(_GoButtons[i]).onPress = DoPlayerAnswer;
            }
        }
        #endregion

        #region - "Property, Field"
        //記錄場關資訊
        private Stage _stage;
        //記錄交通工具比賽管理器
        private DarenFight _fight;
        //抓選項按鈕
        private GameObject[] _GoButtons = new GameObject[3];
        //結果出現畫面
        private GameObject[] _GoAnswers = new GameObject[3];
        //選項文字
        private UILabel[] _labOptions = new UILabel[3];
        //取得第幾題和回答時間
        private GameObject[] _Go2Select1 = new GameObject[2];
        #endregion

        #region - "Method & Function"
        //回答問題的觸發事件
        private void DoPlayerAnswer(GameObject go, bool isPress)
        {
            //如果不是按下
            if (!isPress) { return; }
            //鎖住選項
            ShowSelectAnswer(go);
            //播放回答聲
            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
            //執行選項被點選的動畫
            _stage.ShowEffect(Stage.EffectType.PlayerAnswer, go.transform, Vector3.zero);
            //設定傳給server端的訊息
            _fight.IsUnanswer = false;
            // Answer is 1-based so that 0 can mean "no answer" in ShowAnswerResult. Pressing
            // Button_B gives IndexOf 1, which is stored as 2. The buttons are locked before the
            // answer is sent, so a second press cannot change it.
            _fight.Answer = (byte)(System.Array.IndexOf(_GoButtons, go) + 1);
            //傳訊息
            _fight.SendPlayerAnswer();
        }

        //顯示未回答，使按鈕Disable
        public void ShowUnanswer()
        {
            // Turns off both the UIButton and the collider, so no press can reach DoPlayerAnswer
            // for any option.
            for (var i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].GetComponent<UIButton>().enabled = false;
                _GoButtons[i].GetComponent<Collider>().enabled = false;
            }
        }

        //答案出現時的動畫
        public void ShowPlayerAnswer(byte answer)
        {
            for (var i = 0; i < _GoAnswers.Length; i++)
            {
                // answer is 1-based. Passing 0 compares every index with -1 and hides all icons;
                // passing 2 shows only the icon in slot 1.
                _GoAnswers[i].SetActive(i == (answer - 1));
            }
        }

        //每回合初始化
        public void FightInit()
        {
            // Hides the whole page between rounds; StartQuestion2 reactivates it.
            gameObject.SetActive(false);
        }
        public void StartQuestion()
        {
            #region - "開始問題"
            // Only hides the option buttons and leaves the page's active state alone;
            // StartQuestion2 brings the buttons back.
            HideAnswerButtons();
            #endregion
        }
        //開始問題
        public void StartQuestion2()
        {
            #region - "開始問題"
            //開啟這頁
            gameObject.SetActive(true);
            //更改選項文字
            SetOptionText();
            //顯示選項
            ShowAnswerButtons();
            //隱藏選項動畫
            ShowPlayerAnswer(0);
            //遮罩消除
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // ShowAnswerButtons has already activated these; this repeats it for every button.
                _GoButtons[i].SetActive(true);
            }
            //開啟碰撞體
            StartAnswer();
            #endregion
        }

        //開始回答
        public void StartAnswer()
        {
            //打開碰撞體及按鈕
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // Resets isEnabled as well as enabled, because ShowSelectAnswer sets isEnabled to
                // false on the chosen button and it must be usable again in the next round.
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
            }
        }

        //展出選項並開始回答
        private void ShowAnswerButtons()
        {
            //開始回答問題 (將選項ＵＩ重新開啟來)
            for (var i = 0; i < _GoButtons.Length; i++)
            {
                // The tween is stopped before the scale reset. Otherwise a tween left running by
                // ShowCorrectAnswer would keep overwriting localScale.
                var tween = _GoButtons[i].GetComponent<TweenScale>();
                //暫停動畫
                tween.enabled = false;
                //打開碰撞體
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
                //設定原本尺寸
                _GoButtons[i].transform.localScale = tween.from;
                //開啟物件
                _GoButtons[i].SetActive(true);
            }
        }

        //收回答題鈕
        private void HideAnswerButtons()
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // Only deactivates the buttons; their collider and UIButton states stay as they
                // were.
                _GoButtons[i].SetActive(false);
            }
        }



        //鎖住選項按鈕，被點選的選項維持壓下
        public void ShowSelectAnswer(GameObject go)
        {
            // ShowSelectAnswer handles the two kinds of button differently. The chosen button only
            // gets isEnabled set to false, keeping its pressed look, and its collider stays on.
            // Every other button loses both its UIButton and its collider. StartAnswer or
            // ShowAnswerButtons undoes both.
            var answer_length = _GoButtons.Length;
            //暫時disable其他選項
            for (var i = 0; i < answer_length; i++)
            {
                var geta = _GoButtons[i].GetComponent<UIButton>();
                if (_GoButtons[i] == go)
                {
                    //使選項按鈕維持壓下的模式
                    geta.isEnabled = false;
                }
                else
                {
                    geta.enabled = false;
                    geta.GetComponent<Collider>().enabled = false;
                }
            }
        }

        //更改問題的文字內容
        public void SetOptionText()
        {
            for (var i = 0; i < _labOptions.Length; i++)
            {
                // Question entries 1–3 go to labels 0–2, so Question must hold at least four
                // entries; entry 0 is not read here.
                _labOptions[i].text = _fight.Question[i + 1];
            }
        }

        //確認答案OR
        public void ShowAnswerResult()
        {
            //轉換0基
            int _answerIndex = _fight.Answer - 1;

            //過濾未回答
            if (_answerIndex < 0) { return; }

            //如果答對，則...
            if (_fight.AnswerIsCorrect)
            {
                // The result icon is the one under the chosen button; for example Answer 3 gives
                // slot 2. Only the sprite name differs between a right and a wrong answer, and the
                // icon is activated in both cases.
                _GoAnswers[_answerIndex].GetComponent<UISprite>().spriteName = ANSWER_CORRECT_SPRITE_NAME;

                _GoAnswers[_answerIndex].SetActive(true);
            }
            else
            {
                _GoAnswers[_answerIndex].GetComponent<UISprite>().spriteName = ANSWER_ERROR_SPRITE_NAME;

                _GoAnswers[_answerIndex].SetActive(true);
            }
        }

        //顯示選項的正確答案
        public void ShowCorrectAnswer()
        {
            //轉換0漸基
            var correctAnswer = _fight.CorrectAnswer - 1;
            // CorrectAnswer is 1-based. A value of 1 keeps slot 0 visible and hides the others; a
            // value of 0 gives -1 and hides all three.
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                if (i == correctAnswer)
                {
                    _GoButtons[i].SetActive(true);
                    // Enabling the tween plays the stored scale animation from the original size
                    // to (1, 1, 0) on the correct option.
                    _GoButtons[i].GetComponent<TweenScale>().enabled = true;
                }
                else
                {
                    _GoButtons[i].SetActive(false);
                }

            }
        }

        /// <summary>
        /// Coroutine that waits the given seconds and then deactivates go. The null check runs only
        /// once, before the wait.
        /// </summary>
        IEnumerator DelayHide(GameObject go, float seconds)
        {
            if (go)
            {
                yield return new WaitForSeconds(seconds);
                go.SetActive(false);
            }
        }
        #endregion
    }
}
