/*
 * Drives the question area of a quiz fight, reading the current question from the shared
 * DarenFight object. The constructor binds the three labels and the logo widgets by child name and
 * hides the logo. FightInit hides everything between fights, and StartQuestion then shows the
 * question number and either the picture-stage label with an optional company logo or the plain
 * text label.
 */
using UnityEngine;

namespace FenvoTec
{
	public class UIDarenQuestion : ViewPageBase
	{
		/// <summary>
		/// Shared fight state; StartQuestion reads CompanyID, QuestionNumber, PicStageType and
		/// Question from it.
		/// </summary>
		private DarenFight _fight;

        private UILabel _labQuestionNumber;
        private UILabel _labQuestion;
        private UILabel _labQuestionTxt;

        private UISprite _companyIcon;
        private UITexture _companyTexture;

		public UIDarenQuestion(GameObject view) : base(view)
		{
			_fight = CommonObject<DarenFight>.Object;
            UIControl.GetObject(transform, "L01", out _labQuestionNumber);
            UIControl.GetObject(transform, "L02", out _labQuestion);
            UIControl.GetObject(transform, "L03", out _labQuestionTxt);

            UIControl.GetObject(transform, "LOGO", out _companyTexture);
            // The sprite sits under the LOGO texture; it is hidden here and in FightInit and never
            // shown again by this class.
            UIControl.GetObject(transform, "LOGO/temp_sprite", out _companyIcon);

            _companyIcon.gameObject.SetActive(false);
            _companyTexture.gameObject.SetActive(false);
		}

		public void FightInit()
		{
			_labQuestionNumber.gameObject.SetActive (false);
			_labQuestion.gameObject.SetActive (false);
            _labQuestionTxt.gameObject.SetActive(false);

            _companyIcon.gameObject.SetActive(false);
		}

		public void StartQuestion()
		{
            // Looked up before the branch but only used on the picture-stage path; it may be null
            // when no company row exists for the ID.
            R_Company logoData = TableData.GetData<R_Company>(_fight.CompanyID);
			_labQuestionNumber.gameObject.SetActive (true);
			_labQuestionNumber.text = _fight.QuestionNumber.ToString();
			// Picture stages use _labQuestion and may show a logo, text stages use _labQuestionTxt
			// and always hide it; in both, only the first entry of Question is displayed.
			if (_fight.PicStageType)
			{
				_labQuestion.gameObject.SetActive(true);
                _labQuestion.text = _fight.Question[0];

                // The logo is shown only when the row exists and its Company text is non-empty;
                // the image itself comes from the row's Logo field.
                if (logoData != null && !string.IsNullOrEmpty(logoData.Company))
                {
                    _companyTexture.gameObject.SetActive(true);

                    UISprite_Extra.LoadSprite(_companyTexture, logoData.Logo);
                }
                else
                {
                    _companyTexture.gameObject.SetActive(false);
                }
			}
			else
			{
                _companyTexture.gameObject.SetActive(false);

				_labQuestionTxt.gameObject.SetActive(true);
                _labQuestionTxt.text = _fight.Question[0];
			}
		}
	}
}
