/*
 * Shows a short banner for answer streaks and for the last-question bonus. Both methods are
 * coroutines the caller must start: each shows the panel, fills the two labels and hides the panel
 * again after a wait.
 */
using System.Collections;
using UnityEngine;

namespace FenvoTec
{
    public class UIFightAnswerBonus : ViewPageBase
    {
        private Fight _fight;
        private UILabel[] _labBonus = new UILabel[2];

        public UIFightAnswerBonus(GameObject view) : base(view)
        {
            _labBonus[0] = transform.Find("L01").GetComponent<UILabel>();
            _labBonus[1] = transform.Find("L04").GetComponent<UILabel>();
        }

        public void FightInit()
        {
            gameObject.SetActive(false);
        }

        public void StartQuestion()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator ProcessBonus(byte correctHits, float delaySeconds)
        {
            // A streak below 2 shows nothing and returns without waiting.
            if (correctHits < 2)
            {
                gameObject.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(delaySeconds);
                // Each hit past the first adds 0.25 to the multiplier, kept in thousandths. Three
                // hits give 2 * 250 + 1000 = 1500.
                int rate = (correctHits - 1) * 250 + 1000;
                string temp = string.Format(".{0}", rate % 1000);
                // The remainder's trailing zeros and dot are trimmed. 1500 gives ".500", then
                // ".5", so "1.5"; 1250 gives "1.25"; 2000 gives ".0", trimmed to nothing, so "2".
                temp = string.Format("{0}{1}", rate / 1000, temp.TrimEnd(new char[] { '0', '.' }));
                gameObject.SetActive(true);
                _labBonus[0].text = string.Format("連續答對{0}題", correctHits);
                _labBonus[1].text = string.Format("獎金X{0}倍", temp);
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
            }
        }

        public IEnumerator PromptLastQuestionBonus(float seconds)
        {
            gameObject.SetActive(true);
            _labBonus[0].text = "最後一題";
            _labBonus[1].text = "分數２倍";
            yield return new WaitForSeconds(seconds);
            gameObject.SetActive(false);
        }
    }
}
