/*
 * Drives a four-option answer panel for a quiz fight. The constructor looks up the A–D buttons,
 * their result icons, option labels and three effect objects, gives each button a disabled scale
 * tween, and routes presses to DoPlayerAnswer. A press locks the other options, records the
 * 1-based choice on the shared DarenFight object and sends it. Later calls read the same
 * DarenFight (Answer, AnswerIsCorrect, CorrectAnswer, UseItemID, IsShowQuestion, Question) to mark
 * the result, reveal the right option or play item effects. StartQuestion hides buttons and
 * effects, then StartQuestion2 fills the labels and shows and re-enables the buttons.
 */
using System;
using System.Collections;
using UnityEngine;

namespace FenvoTec
{
    /// <summary>
    /// In every four-slot array, index i is the same option, A=0 through D=3, while the fight data
    /// counts options from 1.
    /// </summary>
    public class UIDarenAnswer : ViewPageBase
    {
        private Stage _stage;                    // stage.
        private DarenFight _fight;              //Control the FightManage.
        private GameObject [] _GoButtons = new GameObject[4];    //Answer Question Button.
        private GameObject [] _GoAnswers = new GameObject[4]; //AnswerR for each Button.
        /// <summary>
        /// Text label "L01" under each button, filled by SetOptionText from Question[1] to
        /// Question[4].
        /// </summary>
        private UILabel[] _labOptions = new UILabel[4];
        private const string ANSWER_CORRECT_SPRITE_NAME = "ICON_right";
        private const string ANSWER_ERROR_SPRITE_NAME = "ICON_wrong";

        // 冰凍2選1時, 2選1選項的動畫特效物件.
        private GameObject[] _Go2Select1 = new GameObject[2];
        // 粒子特效:
        // 0: 刪除2個錯誤選項時, 被刪除選項的黑煙特效.
        // 1: 冰凍2選1時, 2選1選項的動畫特效物件的container.
        // 2: 封印選項時, 被封印的選項動畫特效物件.
        private GameObject[] _GoParticles = new GameObject[3];

        public UIDarenAnswer(GameObject view) :   // Init all the buttons.
            base(view)
        {
            // Both objects are fetched once here, and every later method reads and writes these
            // same instances.
            _stage = CommonObject<Stage>.Object;
            _fight = CommonObject<DarenFight>.Object;
            UIControl.GetObject(transform, "Button_A", out _GoButtons[0]);
            UIControl.GetObject(transform, "Button_B", out _GoButtons[1]);
            UIControl.GetObject(transform, "Button_C", out _GoButtons[2]);
            UIControl.GetObject(transform, "Button_D", out _GoButtons[3]);
            
            UIControl.GetObject(transform, "M_01", out _GoParticles[0]);
            UIControl.GetObject(transform, "M_03", out _GoParticles[1]);	// 冰凍2選1特效.
            // C01 and C02 are children of the M_03 container, so activating the container shows
            // both 2-choose-1 effects together.
            UIControl.GetObject(_GoParticles[1], "C01", out _Go2Select1[0]);
            UIControl.GetObject(_GoParticles[1], "C02", out _Go2Select1[1]);
            UIControl.GetObject(transform, "M_02", out _GoParticles[2]);
            _GoParticles[0].SetActive(false);
            _GoParticles[1].SetActive(false);
            _GoParticles[2].SetActive(false);
            // Keeps the container at the origin so that positions copied into C01 and C02 in
            // ShowUseItem are not shifted by an offset on the container.
            _GoParticles[1].transform.localPosition = Vector3.zero;
            
            TweenScale tween;
            for (var i = 0; i < _GoButtons.Length; ++i)
            {
                // Each button gets its own tween from its starting scale to (1,1,0) over 0.2 s,
                // left disabled. ShowCorrectAnswer enables it to pop the right option, and
                // ShowAnswerButtons resets the scale to tween.from.
                tween = _GoButtons[i].AddComponent< TweenScale >();
                tween.from = _GoButtons[i].transform.localScale;
                tween.to = new Vector3(1.0f, 1.0f, 0f);
                tween.duration = 0.2f;
                tween.enabled = false;
                // The result icon is the "Icon_right" child; ShowAnswerResult switches its sprite
                // between right and wrong.
                _GoAnswers[i] = _GoButtons[i].transform.Find("Icon_right").gameObject;

                _labOptions[i] = _GoButtons[i].transform.Find("L01").GetComponent<UILabel>();

                // onPress fires on both press and release, so DoPlayerAnswer returns early on the
                // release.
                UIEventListener.Get(_GoButtons[i]).onPress = DoPlayerAnswer;
            }
        }

        // Player press the answer.
        private void DoPlayerAnswer(GameObject go, bool isPress)
        {
            if (!isPress) return;
            // Locks the other options before the answer is recorded and sent, so a second press
            // cannot send a different choice.
            ShowSelectAnswer(go);
            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
            //Record the address and use the effect.
            _stage.ShowEffect(Stage.EffectType.PlayerAnswer, go.transform, Vector3.zero);
            _fight.IsUnanswer = false;                                     // Player have answer the question.
            // IndexOf gives 0–3 for the pressed button, so Answer is 1–4; for example Button_C
            // gives 3. ShowAnswerResult treats 0 as no answer.
            _fight.Answer = (byte)((Array.IndexOf(_GoButtons, go) + 1));// +1 is  Record the choice.
            _fight.SendPlayerAnswer();                                     // Send Player answer to ther Server.
        }
        
        // 顯示未回答時的DarenAnswer畫面.
        // 使所有的選項變成不可按.
        public void ShowUnanswer()
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // Turning off both the UIButton and the Collider stops hover states and hit
                // detection alike.
                _GoButtons[i].GetComponent<UIButton>().enabled = false;
                _GoButtons[i].GetComponent<Collider>().enabled = false;
            }
        }

        // 顯示玩家已選擇的選項.
        public void ShowPlayerAnswer(byte answer)
        {
            // With answer 0, i == -1 never matches, so every icon is hidden; StartQuestion2 uses
            // this to clear the last round's marks.
            for (int i = 0; i < _GoAnswers.Length; i++)
            {
                // Server傳過來的答案index從1開始.
                _GoAnswers[i].SetActive(i == answer - 1);
            }
        }

        public void FightInit() // Init for Fight start.
        {
            gameObject.SetActive(false);
        }

        // Start the questions of control, and show the question animation and  title.
        public void StartQuestion()
        {
            _GoParticles[0].SetActive(false);
            _GoParticles[1].SetActive(false);
            _GoParticles[2].SetActive(false);
            HideAnswerButtons();
        }
        public void StartQuestion2()    
        {
            gameObject.SetActive(true);
            //Show Answer and Question.
            SetOptionText();
            ShowAnswerButtons();
            ShowPlayerAnswer(0);
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].SetActive(true);
            }
            // Re-applies the input flags that ShowAnswerButtons has just set, so the panel ends in
            // the same enabled state either way.
            StartAnswer();
        }

        // Answer question of control, Player answer the question.
        public void StartAnswer()
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                // isEnabled is restored as well as enabled because ShowSelectAnswer clears
                // isEnabled on the chosen button, which would otherwise stay greyed out.
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
            }
        }

        // Show the answer question animation.
        private void ShowAnswerButtons()
        {
            for (var i = 0; i < _GoButtons.Length; ++i)
            {
                var tween = _GoButtons[i].GetComponent<TweenScale>();
                tween.enabled = false;
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
                // Returns to the scale captured in the constructor, undoing a previous
                // ShowCorrectAnswer pop.
                _GoButtons[i].transform.localScale = tween.from;
                _GoButtons[i].SetActive(true);
            }
        }

        // Hide the answer question animation.
        private void HideAnswerButtons()
        {
            for (var i = 0; i < _GoButtons.Length; ++i)
            {
                _GoButtons[i].SetActive(false);
            }
        }

        // Show the select of of answer button.
        public void ShowSelectAnswer(GameObject go)
        {
            for (var i = 0; i < _GoButtons.Length; ++i)
            {
                var button = _GoButtons[i].GetComponent<UIButton>();
                // The pressed button keeps its component and collider but shows its disabled state
                // through isEnabled. The other buttons have their UIButton and collider switched
                // off.
                if (_GoButtons[i] == go) {
                    button.isEnabled = false;
                    continue;
                }

                button.enabled = false;
                button.GetComponent<Collider>().enabled = false;
            }
        }

        // Set the option text.
        public void SetOptionText()
        {
            for (int i = 0; i < _labOptions.Length; ++i)
            {
                // Option slots start at Question[1]; for example, label B (i = 1) shows
                // Question[2].
                _labOptions[i].text = _fight.Question[i + 1];
            }
        }

        // Show Player answer correct or error.
        public void ShowAnswerResult()
        {
            // An unanswered round has Answer 0, which gives -1 and leaves all icons untouched.
            var index = _fight.Answer - 1;
            if (index < 0)
            {
                return;
            }

            if (_fight.AnswerIsCorrect)
            {
                _GoAnswers[index].GetComponent<UISprite>().spriteName = ANSWER_CORRECT_SPRITE_NAME;
                _GoAnswers[index].SetActive(true);
            }
            else
            {
                _GoAnswers[index].GetComponent<UISprite>().spriteName = ANSWER_ERROR_SPRITE_NAME;
                _GoAnswers[index].SetActive(true);
            }
        }

        // Show correct answer.
        public void ShowCorrectAnswer()
        {
            // CorrectAnswer is 1-based: 2 gives index 1, so only Button_B stays visible and plays
            // its scale tween while the rest are hidden.
            var index = _fight.CorrectAnswer - 1;
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                if (i == index)
                {
                    _GoButtons[i].SetActive(true);
                    _GoButtons[i].GetComponent<TweenScale>().enabled = true;
                }
                else
                {
                    _GoButtons[i].SetActive(false);
                }
            }
        }

        // 顯示使用道具, 可能有目前想法的特效.
        public void ShowUseItem()
        {
            // 先把選項動畫和粒子特效物件關閉.
            _GoParticles[0].SetActive(false);
            _GoParticles[1].SetActive(false);
            _GoParticles[2].SetActive(false);
            // Every effect is cleared first so only the current item's effect shows.
            // IsShowQuestion is read 1-based with i + 1, like the answers.
            switch (_fight.UseItemID)
            {
                case 1:     // 刪除2個錯誤選項, 其他選項及被刪除選項顯示一個特效.
                    for (var i = 0; i < _GoButtons.Length; ++i)
                    {
                        if (_fight.IsShowQuestion[i + 1])
                        {
                            _GoButtons[i].SetActive(true);
                            continue;
                        }

                        // 如果被刪除, 加上消失特效(用粒子).
                        _GoParticles[0].transform.localPosition = _GoButtons[i].transform.localPosition;
                        _GoParticles[0].SetActive(true);
                        // The delayed hide runs as a coroutine on the CommonUI instance obtained
                        // from UIStation.
                        UIStation.Class<CommonUI>().StartCoroutine(DelayHide(_GoButtons[i], 0.8f));
                    }
                    break;
                case 2:     // 冰凍2選1, 其他選項的動畫會訊速消失, 只剩下2選1的選項, 且這2個選項的動畫會快速晃動.
                    // Counts the kept options so that at most two C01/C02 effects are placed; any
                    // further kept option gets none.
                    var num = 0;
                    for (var i = 0; i < _GoButtons.Length; ++i)
                    {
                        // 不是2選1的其中之一, 快速消失.
                        if (!_fight.IsShowQuestion[i + 1])
                        {
                            // Options outside the pair vanish after 0.5 s, sooner than the 0.8 s
                            // used for deletion.
                            UIStation.Class<CommonUI>().StartCoroutine(DelayHide(_GoButtons[i], 0.5f));
                            continue;
                        }

                        // 是2選1的其中之一, 顯示.
                        _GoButtons[i].SetActive(true);
                        // 設定粒子物件的位置.
                        if (num < 2)
                        {
                            _Go2Select1[num].transform.localPosition = _GoButtons[i].transform.localPosition;
                            ++num;
                        }
                    }
                    // The container is switched on once, after both pair effects have been
                    // positioned.
                    _GoParticles[1].SetActive(true);
                    break;
                case 3:     // 封印一個選項後, 該選項消失, 但被封印的選項會呈現一個發亮的動畫效果.
                    for (int i = 0; i < _GoButtons.Length; ++i)
                    {
                        if (!_fight.IsShowQuestion[i + 1])
                        {
                            // A sealed option is hidden at once, with no delay, and the M_02 glow
                            // is placed on it; if several are sealed, the glow ends on the last.
                            _GoButtons[i].SetActive(false);
                            // 設定被封印的選項的動畫位置.
                            _GoParticles[2].transform.localPosition = _GoButtons[i].transform.localPosition;
                            _GoParticles[2].SetActive(true);
                            continue;
                        }
                        
                        _GoButtons[i].SetActive(true);
                    }
                    break;
                // Any other item ID only leaves the effects switched off.
                default:
                    break;
            }
        }

        // 稍微延遲一點時間後關閉目標物件, 主要是讓特效播完.
        private IEnumerator DelayHide(GameObject go, float seconds)
        {
            // This uses Unity's null test, so a missing or destroyed object ends the coroutine
            // without waiting.
            if (!go) yield break;

            yield return new WaitForSeconds(seconds);
            go.SetActive(false);
        }
    }
}
