/*
 * Shows the chamber quiz screen. The background is sized to 960×640 scaled by the app's fit
 * factor, the question label reads Question[0] from the shared ChamberAds, and the answer buttons
 * are handed to a ChamberAds_AnswerView built on the "ball" object. The public phase methods
 * forward to that view and show or hide the timer alongside it.
 */
using UnityEngine;
using ChamberDragon;

public class UI_fights4 : UIControl
{
    private UILabel _labQuestion;
    private UILabel _labTimer;
    private GameObject _GoAnswer;
    private ChamberAds _fight;
    private ChamberAds_AnswerView _objAnswer;
    private UISprite _background;

    protected override void Create()
    {
        var collection = GetComponent<PrefabControl>();
        var container = collection.CloneObject.transform;
        GetObject<UISprite>(container, "background", out _background);
        GetObject<UILabel>(container, "G01/L02", out _labQuestion);
        GetObject<UILabel>(container, "count", out _labTimer);
        GetObject(container, "ball", out _GoAnswer);

        float fitScreenScale = App.FitScrrenScale;
        // CeilToInt rounds up to whole pixels; a fit scale of 1.5 gives 1440×960.
        _background.SetDimensions(Mathf.CeilToInt(960f * fitScreenScale), Mathf.CeilToInt(640f * fitScreenScale));

        _background.LoadSprite("background_003");
        _objAnswer = new ChamberAds_AnswerView(_GoAnswer);
        _fight = CommonObject<ChamberAds>.Object;
    }

    public void InitScene()
    {
        _labQuestion.gameObject.SetActive(false);
        _objAnswer.FightInit();
        _labTimer.gameObject.SetActive(false);
    }

    public void ShowQuestion()
    {
        StopAllCoroutines();
        _labTimer.gameObject.SetActive(false);
        // The question text is set before the answer view hides its buttons, so the question shows
        // while the options are still hidden until StartQuestion2.
        SetQuestion();
        _objAnswer.StartQuestion();
    }
    public void SetQuestion()
    {
        _labQuestion.gameObject.SetActive(true);
        _labQuestion.text = _fight.Question[0] ;
    }
    public void ShowQuestion2()
    {
        _objAnswer.StartQuestion2();
        // The timer starts at MaxFightSecond, but UpdateTimer clamps later values to 0..10
        // regardless.
        _labTimer.text = _fight.MaxFightSecond.ToString();
        _labTimer.gameObject.SetActive(true);
    }

    public void UpdateTimer()
    {
        if (_fight.IsTimeout)
            _labTimer.gameObject.SetActive(false);
        else
        {
            int sec = Mathf.FloorToInt(_fight.CountdownTime);
            // Clamps to a fixed 0..10 rather than to MaxFightSecond: 12.4 shows 10, and -0.5
            // floors to -1 and shows 0.
            _labTimer.text = Mathf.Clamp(sec, 0, 10).ToString();
        }
    }

    public void ShowUnanswer()
    {
        _objAnswer.ShowUnanswer();
    }

    public void ShowAnswerResult()
    {
        _objAnswer.ShowAnswerResult();
    }

    public void ShowAnswer()
    {
        _labTimer.gameObject.SetActive(false);
        _objAnswer.ShowCorrectAnswer();
    }
}
