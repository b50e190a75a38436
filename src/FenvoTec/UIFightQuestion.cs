/*
 * Shows the question panel: the class tab, the question number and text, and the sponsoring
 * company's name and logo when the company table has them. The constructor collects tabs named
 * tab01, tab02 and so on until the first missing one. StartQuestion reads the current question
 * from the shared Fight object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvoTec
{
    public class UIFightQuestion : ViewPageBase
    {
        private Fight _fight;
        private UILabel _labQuestionNumber;
        private UILabel _labQuestion;
        private UILabel _labCompany;
        private UISprite _spriteCompany;
        private List<UILabel> _labQuestionClasses = new List<UILabel>();
        private List<GameObject> _GoQuestionClassBackgrounds = new List<GameObject>();

        public UIFightQuestion(GameObject view) : base(view)
        {
            _fight = CommonObject<Fight>.Object;
            int index = 1;
            while (true)
            {
                // "00" pads the index, giving tab01, tab02 and so on. The loop stops at the first
                // gap, so a tab after a missing number is never found.
                Transform tab = transform.Find(string.Format("tab{0}", index.ToString("00")));
                if (!tab)
                {
                    break;
                }
                GameObject background = tab.Find("icon_004").gameObject;
                UILabel classLabel = tab.Find("L01").GetComponent<UILabel>();
                _GoQuestionClassBackgrounds.Add(background);
                _labQuestionClasses.Add(classLabel);
                index++;
            }
            _labQuestionNumber = transform.Find("L04").GetComponent<UILabel>();
            _labQuestion = transform.Find("L02").GetComponent<UILabel>();
            _labCompany = transform.Find("L03").GetComponent<UILabel>();
            _spriteCompany = transform.Find("LOGO").GetComponent<UISprite>();
            // The company name and logo stay hidden until StartQuestion finds data for them.
            _labCompany.gameObject.SetActive(false);
            _spriteCompany.gameObject.SetActive(false);
        }

        public void FightInit()
        {
            for (int i = 0; i < _GoQuestionClassBackgrounds.Count; i++)
            {
                _GoQuestionClassBackgrounds[i].SetActive(false);
                _labQuestionClasses[i].gameObject.SetActive(false);
            }
            _labQuestionNumber.gameObject.SetActive(false);
            _labQuestion.gameObject.SetActive(false);
            _labCompany.gameObject.SetActive(false);
            _spriteCompany.gameObject.SetActive(false);
        }

        public void StartQuestion()
        {
            for (int i = 0; i < _GoQuestionClassBackgrounds.Count; i++)
            {
                // QuestionClass is 1-based: 2 shows only the second tab. A value matching no tab
                // hides them all.
                if (i != _fight.QuestionClass - 1)
                {
                    _GoQuestionClassBackgrounds[i].SetActive(false);
                    _labQuestionClasses[i].gameObject.SetActive(false);
                }
                else
                {
                    _GoQuestionClassBackgrounds[i].SetActive(true);
                    _labQuestionClasses[i].gameObject.SetActive(true);
                }
            }
            _labQuestionNumber.gameObject.SetActive(true);
            _labQuestionNumber.text = _fight.QuestionNumber.ToString();
            _labQuestion.gameObject.SetActive(true);
            // Question[0] is the question text; entries 1 to 3 are the options shown by
            // UIFightAnswer.
            _labQuestion.text = _fight.Question[0];
            R_Company company = TableData.GetData<R_Company>((int)_fight.CompanyID);
            // Name and logo are checked separately, so either can show without the other.
            if (company == null || string.IsNullOrEmpty(company.Company))
            {
                _labCompany.gameObject.SetActive(false);
            }
            else
            {
                _labCompany.gameObject.SetActive(true);
                _labCompany.text = string.Format("本題目由{0}提供", company.Company);
            }
            if (company == null || string.IsNullOrEmpty(company.Logo))
            {
                _spriteCompany.gameObject.SetActive(false);
            }
            else
            {
                _spriteCompany.gameObject.SetActive(true);
                CommonObject<ImageManager>.Object.GetPic(_spriteCompany, company.Logo);
            }
        }
    }
}
