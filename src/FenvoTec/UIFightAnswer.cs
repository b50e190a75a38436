/*
 * Drives the three answer buttons of a fight question and writes the chosen answer into the shared
 * Fight object. StartQuestion fills the option labels, resets each button and plays a scale-in
 * tween on the buttons' parent. That tween's finish callback, StartAnswer, enables the buttons and
 * sets Fight.CanAnswer. A press stores the 1-based button index in Fight.PlayerAnswer
 * (DoPlayerUnanswer stores 0) and hands Fight.SendPlayerAnswer to FightGuide to run. The result
 * methods then mark the player's and the enemy's picks right or wrong, and ShowCorrectAnswer
 * leaves only the correct button visible with its own tween running.
 */
using System;
using UnityEngine;

namespace FenvoTec
{
    public class UIFightAnswer : ViewPageBase
    {
        private const string ANSWER_CORRECT_SPRITE_NAME = "ICON_right";
        private const string ANSWER_ERROR_SPRITE_NAME = "ICON_wrong";
        private Fight _fight;
        /// <summary>
        /// The three arrays share one index: slot 0, 1, 2 is button A, B, C, which is answer value
        /// 1, 2, 3.
        /// </summary>
        private GameObject[] _GoButton = new GameObject[3];
        private GameObject[] _GoPlayerAnswer = new GameObject[3];
        private GameObject[] _GoEnemyAnswer = new GameObject[3];
        private UILabel[] _labOption = new UILabel[3];

        public UIFightAnswer(GameObject view) : base(view)
        {
            _fight = CommonObject<Fight>.Object;
            _GoButton[0] = transform.Find("Button A").gameObject;
            _GoButton[1] = transform.Find("Button B").gameObject;
            _GoButton[2] = transform.Find("Button C").gameObject;
            // This group tween sits on the buttons' parent and starts disabled. It grows the whole
            // set from 0.1 scale over 0.8 s and is restarted by ScaleoutAnswerButtons on each
            // question.
            TweenScale tween = Extension.AddComponent<TweenScale>(_GoButton[0].transform.parent);
            tween.enabled = false;
            tween.from = new Vector3(0.1f, 0.1f, 1f);
            tween.duration = 0.8f;
            for (int i = 0; i < _GoButton.Length; i++)
            {
                tween = _GoButton[i].AddComponent<TweenScale>();
                // The tween's from value records the button's scale as built. ShowAnswerButtons
                // uses it to restore that scale after ShowCorrectAnswer has tweened a button.
                tween.from = _GoButton[i].transform.localScale;
                tween.to = new Vector3(1f, 1f, 0f);
                tween.duration = 0.2f;
                tween.enabled = false;
                _GoPlayerAnswer[i] = _GoButton[i].transform.Find("Icon_right").gameObject;
                _GoEnemyAnswer[i] = _GoButton[i].transform.Find("Icon_wrong").gameObject;
                _labOption[i] = _GoButton[i].transform.Find("L01").GetComponent<UILabel>();
                UIEventListener.Get(_GoButton[i]).onPress = DoPlayerAnswer;
            }
        }

        private void DoPlayerAnswer(GameObject go, bool isPress)
        {
            // onPress fires on press down and again on release with false; only the press down
            // counts, so one press gives one answer.
            if (!isPress)
            {
                return;
            }
            ShowSelectAnswer(go);
            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
            _fight.IsUnanswer = false;
            // IndexOf gives 0 to 2, so the stored answer is 1 to 3; pressing Button C stores 3.
            _fight.PlayerAnswer = (byte)(Array.IndexOf(_GoButton, go) + 1);
            // Sending is not done here: FightGuide gets SendPlayerAnswer as a callback and decides
            // when to run it.
            CommonObject<FightGuide>.Object.DoGuideOrContinue(new Action(_fight.SendPlayerAnswer));
        }

        /// <summary>
        /// Used when the player picks nothing. It disables the buttons and sends answer 0 by the
        /// same route as a press.
        /// </summary>
        public void DoPlayerUnanswer()
        {
            ShowSelectAnswer(null);
            _fight.IsUnanswer = false;
            _fight.PlayerAnswer = 0;
            CommonObject<FightGuide>.Object.DoGuideOrContinue(new Action(_fight.SendPlayerAnswer));
        }

        /// <summary>
        /// Shows the player mark on the button for the given answer and hides the others. Answer 0
        /// gives index -1, which matches no slot, so every mark is hidden; answer 2 shows only
        /// Button B's mark.
        /// </summary>
        public void ShowPlayerAnswer(byte answer)
        {
            for (int i = 0; i < _GoPlayerAnswer.Length; i++)
            {
                _GoPlayerAnswer[i].SetActive(i == answer - 1);
            }
        }

        public void ShowEnemyAnswer(byte answer)
        {
            for (int i = 0; i < _GoPlayerAnswer.Length; i++)
            {
                _GoEnemyAnswer[i].SetActive(i == answer - 1);
            }
        }

        public void FightInit()
        {
            gameObject.SetActive(false);
        }

        public void StartQuestion()
        {
            gameObject.SetActive(true);
            _GoButton[0].SetActive(true);
            _GoButton[1].SetActive(true);
            _GoButton[2].SetActive(true);
            // Options come from Question[1] to Question[3] and are set before the buttons are
            // revealed.
            SetOptionText();
            ShowAnswerButtons();
            ShowPlayerAnswer((byte)0);
            ShowEnemyAnswer((byte)0);
            // The buttons stay disabled, and CanAnswer stays false, until the scale-in finishes
            // and calls StartAnswer.
            ScaleoutAnswerButtons();
        }

        public void StartAnswer()
        {
            // Stops the group tween once it has delivered its finish callback.
            _GoButton[0].transform.parent.GetComponent<TweenScale>().enabled = false;
            for (int i = 0; i < _GoButton.Length; i++)
            {
                _GoButton[i].GetComponent<UIImageButton>().isEnabled = true;
            }
            _fight.CanAnswer = true;
        }

        private void ScaleoutAnswerButtons()
        {
            _fight.CanAnswer = false;
            TweenScale tween = _GoButton[0].transform.parent.GetComponent<TweenScale>();
            // Snaps the group to the start scale before re-enabling, so no frame shows it at the
            // previous question's full size.
            tween.transform.localScale = tween.from;
            tween.enabled = true;
            tween.SetOnFinished(new EventDelegate.Callback(StartAnswer));
            tween.ResetToBeginning();
        }

        private void ShowAnswerButtons()
        {
            for (int i = 0; i < _GoButton.Length; i++)
            {
                TweenScale tween = _GoButton[i].GetComponent<TweenScale>();
                tween.enabled = false;
                _GoButton[i].GetComponent<UIImageButton>().isEnabled = false;
                _GoButton[i].transform.localScale = tween.from;
                _GoButton[i].transform.Find("Background").GetComponent<UISprite>().color = Color.white;
                _GoButton[i].SetActive(true);
            }
        }

        private void HideAnswerButtons()
        {
            for (int i = 0; i < _GoButton.Length; i++)
            {
                _GoButton[i].SetActive(false);
            }
        }

        /// <summary>
        /// Disables all three buttons whatever is passed in, so a second pick is impossible after
        /// the first.
        /// </summary>
        public void ShowSelectAnswer(GameObject go)
        {
            for (int i = 0; i < _GoButton.Length; i++)
            {
                _GoButton[i].GetComponent<UIImageButton>().isEnabled = false;
            }
        }

        public void SetOptionText()
        {
            for (int i = 0; i < _labOption.Length; i++)
            {
                // Question[0] holds the question text, which UIFightQuestion shows, so option i
                // reads entry i + 1.
                _labOption[i].text = _fight.Question[i + 1];
            }
        }

        public void ShowPlayerAnswer()
        {
            // An unanswered round has PlayerAnswer 0, giving index -1, so nothing is marked.
            int index = _fight.PlayerAnswer - 1;
            if (index < 0)
            {
                return;
            }
            if (_fight.PlayerIsCorrect)
            {
                // A correct pick turns the background blue and shows the right-answer icon. A
                // wrong pick turns it red and shows the wrong-answer icon.
                _GoButton[index].transform.Find("Background").GetComponent<UISprite>().color = new Color(0f, 0.5019608f, 1f, 1f);
                _GoPlayerAnswer[index].GetComponent<UISprite>().spriteName = ANSWER_CORRECT_SPRITE_NAME;
                _GoPlayerAnswer[index].SetActive(true);
            }
            else
            {
                _GoButton[index].transform.Find("Background").GetComponent<UISprite>().color = new Color(1f, 0.09411765f, 0.09411765f, 1f);
                _GoPlayerAnswer[index].GetComponent<UISprite>().spriteName = ANSWER_ERROR_SPRITE_NAME;
                _GoPlayerAnswer[index].SetActive(true);
            }
        }

        public void ShowEnemyAnswer()
        {
            int index = _fight.EnemyAnswer - 1;
            if (index < 0)
            {
                return;
            }
            // Unlike the player, the enemy's correctness is worked out here by comparing its
            // answer with CorrectAnswer.
            if (_fight.EnemyAnswer == _fight.CorrectAnswer)
            {
                _GoButton[index].transform.Find("Background").GetComponent<UISprite>().color = new Color(0f, 0.5019608f, 1f, 1f);
                _GoEnemyAnswer[index].GetComponent<UISprite>().spriteName = ANSWER_CORRECT_SPRITE_NAME;
                _GoEnemyAnswer[index].SetActive(true);
            }
            else
            {
                _GoButton[index].transform.Find("Background").GetComponent<UISprite>().color = new Color(1f, 0.09411765f, 0.09411765f, 1f);
                _GoEnemyAnswer[index].GetComponent<UISprite>().spriteName = ANSWER_ERROR_SPRITE_NAME;
                _GoEnemyAnswer[index].SetActive(true);
            }
        }

        /// <summary>
        /// Keeps only the correct button visible and enables its tween, from its own scale to the
        /// target set in the constructor; every other button is hidden.
        /// </summary>
        public void ShowCorrectAnswer()
        {
            int correctIndex = _fight.CorrectAnswer - 1;
            for (int i = 0; i < _GoButton.Length; i++)
            {
                if (i == correctIndex)
                {
                    _GoButton[i].SetActive(true);
                    _GoButton[i].GetComponent<TweenScale>().enabled = true;
                }
                else
                {
                    _GoButton[i].SetActive(false);
                }
            }
        }
    }
}
