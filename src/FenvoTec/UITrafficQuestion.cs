/*
 * Shows the current question number, question text and a company logo taken from the shared
 * DarenFight. FightInit hides all of them. StartQuestion fills and shows them, looking the logo up
 * in the R_Company table by CompanyID.
 */
using UnityEngine;
using System;

namespace FenvoTec
{
    public class UITrafficQuestion : ViewPageBase
    {
        private  DarenFight _fight;
        private UILabel _labQuestionNumber;
        private UILabel _labQuestion;
        private UISprite _companyIcon;
        private UITexture _companyTexture;
        public UITrafficQuestion(GameObject view) : base(view)
        {
            _fight = CommonObject<DarenFight>.Object;
            UIControl.GetObject<UILabel>(transform, "L01", out _labQuestionNumber);
            UIControl.GetObject<UILabel>(transform, "L02", out _labQuestion);
            UIControl.GetObject<UITexture>(transform, "LOGO", out _companyTexture);
            // The logo sprite is hidden here and in FightInit and is never shown again in this
            // class; only the texture carries logos.
            UIControl.GetObject<UISprite>(transform, "LOGO/temp-sprite", out _companyIcon);
            _companyIcon.gameObject.SetActive(false);
            _companyTexture.gameObject.SetActive(false);
        }

        public void FightInit()
        {
            _labQuestionNumber.gameObject.SetActive(false);
            _labQuestion.gameObject.SetActive(false);
            _companyIcon.gameObject.SetActive(false);
            _companyTexture.gameObject.SetActive(false);
        }

        public void StartQuestion()
        {
            _labQuestionNumber.gameObject.SetActive(true);
            _labQuestionNumber.text = _fight.QuestionNumber.ToString();
            _labQuestion.gameObject.SetActive(true);
            // Index 0 of Question is the question text; the options sit at the later indices.
            _labQuestion.text = _fight.Question[0];

            R_Company data = TableData.GetData<R_Company>((int)_fight.CompanyID);
            // A missing table row or an empty Logo hides the texture, so the previous question's
            // logo does not stay visible.
            if (data == null || string.IsNullOrEmpty(data.Logo))
                _companyTexture.gameObject.SetActive(false);
            else
            {
                _companyTexture.gameObject.SetActive(true);
                _companyTexture.LoadSprite(data.Logo);
            }
        }
    }
}
