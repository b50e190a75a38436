/*
 * Runs the traffic quiz screen the same way as the Daren screen. Create assigns its methods as
 * callbacks on the fight's TrafficFightUI, including a streak display, and clears the item
 * callback because this screen has no prop buttons. It looks up the question panel, three streak
 * sprites, score bar, timer and answer ball, and delegates question and answer display to
 * UITrafficQuestion and UITrafficAnswer. Scores count up on the bar through a coroutine that
 * resumes from the last value shown.
 */
using UnityEngine;
using System.Collections;
using System;
using FenvoTec;

public class UI_fights_Traffic : UIControl
{
    private static readonly ushort[] PROP_PAY_IDS = new ushort[] { 0, 1008, 1009, 1010 };
    private Stage _stageParticle;
    private DarenStage _darenStage;
    private DarenFight _darenFight;
    private GameObject _GoAnswer;
    private UILabel _labTimer;
    private UILabel _score;
    private UISprite _scoreBar;
    private UITrafficQuestion _objQuestion;
    private UITrafficAnswer _objAnswer;
    private UInt32 _maxScore;
    private UInt32 _currentScore;
    private UInt32 _progressScore;
    GameObject[] _GoRoots = new GameObject[2];
    UISprite[] _continueSprites = new UISprite[3];

    protected override void Create()
    {
        _stageParticle = CommonObject<Stage>.Object;
        _darenStage = CommonObject<DarenStage>.Object;
        _darenFight = CommonObject<DarenFight>.Object;
        // FightUI must be a TrafficFightUI. Otherwise the as-cast yields null and the first
        // assignment below throws.
        var fightUI = _darenFight.FightUI as TrafficFightUI;
        fightUI.ShowQuestion = ShowQuestion;
        fightUI.ShowQuestion2 = ShowQuestion2;
        fightUI.UpdateTimer = UpdateTimer;
        fightUI.ShowUnanswer = ShowUnanswer;
        fightUI.ShowAnswerResult = ShowAnswerResult;
        fightUI.ShowAnswer = ShowAnswer;
        // No item-use handler is set, since this screen has no prop buttons.
        fightUI.ShowUseItem = null;
        fightUI.ShowContinueNum = ShowContinueNum;

        var collection = GetComponent<PrefabControl>();
        var container = collection.CloneObject.transform;
        // Only slot 1 of _GoRoots is filled; UITrafficQuestion is built on it.
        GetObject(container, "G01", out _GoRoots[1]);
        GetObject<UISprite>(container, "G02/S01", out _continueSprites[0]);
        GetObject<UISprite>(container, "G02/S02", out _continueSprites[1]);
        GetObject<UISprite>(container, "G02/S03", out _continueSprites[2]);
        GetObject<UILabel>(container, "ScoreBar/L01", out _score);
        GetObject<UISprite>(container, "ScoreBar/Article_In", out _scoreBar);
        GetObject<UILabel>(container, "count", out _labTimer);
        GetObject(container, "ball", out _GoAnswer);

        _objQuestion = new UITrafficQuestion(_GoRoots[1]);
        _objAnswer = new UITrafficAnswer(_GoAnswer);
    }

    public void InitScene()
    {
        _objQuestion.FightInit();
        _objAnswer.FightInit();
        _labTimer.gameObject.SetActive(false);
        UpdateScore(0, 0);
    }

    public void ShowQuestion()
    {
        // Stops only coroutines started on this component; the score count-up runs on _scoreBar
        // and keeps going.
        StopAllCoroutines();
        _labTimer.gameObject.SetActive(false);
        _objQuestion.StartQuestion();
        _objAnswer.StartQuestion();
    }

    void ShowQuestion2()
    {
        _objAnswer.StartQuestion2();
        _labTimer.text = _darenStage.StageData.FightSeconds.ToString();
        _labTimer.gameObject.SetActive(true);
    }
    void UpdateTimer()
    {
        if (_darenFight.IsTimeout)
            _labTimer.gameObject.SetActive(false);
        else
        {
            // Floors and clamps to 0..FightSeconds: 4.9 shows 4, and a negative countdown shows 0.
            int sec = Mathf.FloorToInt(_darenFight.CountdownTime);
            _labTimer.text = Mathf.Clamp(sec, 0, (int)_darenStage.StageData.FightSeconds).ToString();
        }
    }
    void ShowUnanswer()
    {
        _objAnswer.ShowUnanswer();
    }

    void ShowAnswerResult()
    {
        UpdateScore(_darenFight.TotalScore, _darenStage.MaxScore);
        _objAnswer.ShowAnswerResult();
    }

    void ShowContinueNum()
    {
        // The first TrafficContinueNum minus 1 sprites use ICON_055 and the rest ICON_056. A value
        // of 3 marks sprites 0 and 1; 0 or 1 marks none; 4 or more marks all three.
        int num = _darenFight.TrafficContinueNum - 1;
        for (int i = 0; i < _continueSprites.Length; i++)
        {
            if (i < num)
                _continueSprites[i].spriteName = "ICON_055";
            else
                _continueSprites[i].spriteName = "ICON_056";
        }
    }

    public void UpdateScore(UInt32 score, UInt32 maxScore)
    {
        // Both values are unsigned, so these checks mean zero. A zero score or max resets the
        // label, bar and progress at once.
        if (maxScore <= 0 || score <= 0)
        {
            _maxScore = 0;
            _currentScore = 0;
            _progressScore = 0;
            _score.text = _currentScore.ToString();
            _scoreBar.fillAmount = 0;
            return;
        }

        _maxScore = maxScore;
        _currentScore = score;
        _scoreBar.StartCoroutine(ShowScoreAccumulativeEffect());
    }

    IEnumerator ShowScoreAccumulativeEffect()
    {
        // The step is one tenth of the gap, at least 1, fixed for the whole run. Going from 400 to
        // 430 steps by 3 over ten 0.1 s ticks, and the last step is capped at the target.
        UInt32 stepScore = Math.Max(1, (_currentScore - _progressScore) / 10);
        while (_progressScore < _currentScore)
        {
            _progressScore += stepScore;
            if (_progressScore > _currentScore)
                _progressScore = _currentScore;
            _score.text = _progressScore.ToString();
            // The fill is progress over max; for example, 430 of 860 gives 0.5.
            _scoreBar.fillAmount = _progressScore / (float)_maxScore;
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ShowAnswer()
    {
        _labTimer.gameObject.SetActive(false);
        _objAnswer.ShowCorrectAnswer();
    }
}
