/*
 * Drives four answer buttons (A to D) for a chamber quiz and records the player's choice on the
 * shared ChamberAds object from CommonObject; the shared Stage is used for press effects.
 * FightInit hides the view and StartQuestion hides the buttons. StartQuestion2 shows the view,
 * fills the option labels, restores button scale and input, and clears the result icons. A press
 * stores a 1-based answer and locks the other buttons. ShowAnswerResult then marks the chosen
 * button right or wrong, and ShowCorrectAnswer leaves only the correct button visible and plays
 * its scale tween.
 */
using UnityEngine;
using System;
using System.Collections;

namespace ChamberDragon
{
    public class ChamberAds_AnswerView : ViewPageBase
    {
        private const string ANSWER_CORRECT_SPRITE_NAME = "ICON_right";
        private const string ANSWER_ERROR_SPRITE_NAME = "ICON_wrong";

        private Stage _stage;
        private ChamberAds _fight;
        /// <summary>
        /// Indices 0 to 3 map to buttons A to D. Answers stored on the fight are this index plus
        /// one, so 0 means no answer.
        /// </summary>
        private GameObject[] _GoButtons = new GameObject[4];
        private GameObject[] _GoAnswerResults = new GameObject[4];
        private UILabel[] _labOptions = new UILabel[4];

        public ChamberAds_AnswerView(GameObject view)
            : base(view)
        {
            UIControl.GetObject(transform, "Button_A", out _GoButtons[0]);
            UIControl.GetObject(transform, "Button_B", out _GoButtons[1]);
            UIControl.GetObject(transform, "Button_C", out _GoButtons[2]);
            UIControl.GetObject(transform, "Button_D", out _GoButtons[3]);

            TweenScale tweenScale;
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // The tween starts from the button's scale at construction time, and
                // ShowAnswerButtons later restores that scale after ShowCorrectAnswer has tweened
                // it to (1,1,0). It is created disabled so it runs only when ShowCorrectAnswer
                // enables it.
                tweenScale = _GoButtons[i].AddComponent<TweenScale>();
                tweenScale.from = _GoButtons[i].transform.localScale;
                tweenScale.to = new Vector3(1, 1, 0);
                tweenScale.duration = 0.2f;
                tweenScale.enabled = false;
                _GoAnswerResults[i] = _GoButtons[i].transform.Find("Icon_right").gameObject;
                _labOptions[i] = _GoButtons[i].transform.Find("L01").GetComponent<UILabel>();

                // onPress fires on both press and release; DoPlayerAnswer ignores the release.
                UIEventListener.Get(_GoButtons[i]).onPress = DoPlayerAnswer;
            }
            _fight = CommonObject<ChamberAds>.Object;
            _stage = CommonObject<Stage>.Object;
        }

        private void DoPlayerAnswer(GameObject go, bool isPress)
        {
            if (!isPress)
                return;

            ShowSelectAnswer(go);

            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
            _stage.ShowEffect(Stage.EffectType.ChamberAds_Answer, go.transform, Vector3.zero);
            _fight.IsUnanswer = false;
            // IndexOf gives 0 to 3 for one of the four buttons, so Button_C stores 3. Answer is
            // written before IsAnswered is raised.
            _fight.Answer = (byte)(Array.IndexOf(_GoButtons, go) + 1);
            _fight.IsAnswered = true;
        }

        public void ShowUnanswer()
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                // Turns off both the UIButton component and the collider on every button;
                // StartAnswer turns both back on.
                _GoButtons[i].GetComponent<UIButton>().enabled = false;
                _GoButtons[i].GetComponent<Collider>().enabled = false;
            }
        }

        public void ShowPlayerAnswer(byte answer)
        {
            for (int i = 0; i < _GoAnswerResults.Length; i++)
            {
                // Shows only the icon at answer minus 1. Passing 0 gives a target of -1, so every
                // icon is hidden; StartQuestion2 uses this to clear the previous result.
                _GoAnswerResults[i].SetActive(i == answer - 1);
            }
        }

        public void FightInit()
        {
            gameObject.SetActive(false);
        }

        public void StartQuestion()
        {
            HideAnswerButtons();
        }

        public void StartQuestion2()
        {
            gameObject.SetActive(true);
            SetOptionText();
            ShowAnswerButtons();
            ShowPlayerAnswer(0);
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].SetActive(true);
            }
            StartAnswer();
        }

        public void StartAnswer()
        {
            // Restores the collider, the component and isEnabled. This undoes ShowUnanswer, which
            // clears the first two, and ShowSelectAnswer, which clears isEnabled on the pressed
            // button.
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
            }
        }

        private void ShowAnswerButtons()
        {
            TweenScale tweenScale;
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                tweenScale = _GoButtons[i].GetComponent<TweenScale>();
                tweenScale.enabled = false;
                _GoButtons[i].GetComponent<Collider>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().enabled = true;
                _GoButtons[i].GetComponent<UIButton>().isEnabled = true;
                // The tween is stopped first so it cannot overwrite this reset to the scale
                // captured in the constructor.
                _GoButtons[i].transform.localScale = tweenScale.from;
                _GoButtons[i].SetActive(true);
            }
        }

        private void HideAnswerButtons()
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                _GoButtons[i].SetActive(false);
            }
        }

        public void ShowSelectAnswer(GameObject go)
        {
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                UIButton btn = _GoButtons[i].GetComponent<UIButton>();
                if (_GoButtons[i] == go)
                {
                    // The chosen button keeps its component but is shown disabled through
                    // isEnabled. Every other button loses its component and collider, so a second
                    // answer cannot be pressed.
                    btn.isEnabled = false;
                    continue;
                }
                btn.enabled = false;
                btn.GetComponent<Collider>().enabled = false;
            }
        }

        public void SetOptionText()
        {
            for (int i = 0; i < _labOptions.Length; i++)
            {
                // Question index 0 holds the question text (UI_fights4 shows it there), so the
                // four options come from indices 1 to 4.
                _labOptions[i].text = _fight.Question[(i + 1)] ;
            }
        }

        public void ShowAnswerResult()
        {
            int answerIdx = _fight.Answer - 1;
            // Answer 0 (nothing chosen) gives -1 and leaves every icon hidden. Answer 3 gives
            // index 2, the icon on Button_C, whose sprite is switched to the right or wrong icon.
            if (answerIdx < 0)
                return;

            if (_fight.AnswerIsCorrect)
            {
                _GoAnswerResults[answerIdx].GetComponent<UISprite>().spriteName = ANSWER_CORRECT_SPRITE_NAME;
                _GoAnswerResults[answerIdx].SetActive(true);
            }
            else
            {
                _GoAnswerResults[answerIdx].GetComponent<UISprite>().spriteName = ANSWER_ERROR_SPRITE_NAME;
                _GoAnswerResults[answerIdx].SetActive(true);
            }
        }

        public void ShowCorrectAnswer()
        {
            // CorrectAnswer 2 keeps only Button_B visible and starts its scale tween. A
            // CorrectAnswer of 0 matches no index, so every button is hidden.
            int answerIdx = _fight.CorrectAnswer - 1;
            for (int i = 0; i < _GoButtons.Length; i++)
            {
                if (i == answerIdx)
                {
                    _GoButtons[i].SetActive(true);
                    _GoButtons[i].GetComponent<TweenScale>().enabled = true;
                    continue;
                }

                _GoButtons[i].SetActive(false);
            }
        }

        IEnumerator DelayHide(GameObject go, float seconds)
        {
            // The wait and the hide happen only when the object exists; a missing object ends the
            // coroutine at once.
            if (go)
            {
                yield return new WaitForSeconds(seconds);
                go.SetActive(false);
            }
        }
    }
}
