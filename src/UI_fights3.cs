/*
 * Runs the Daren quiz screen. Create assigns this control's methods as callbacks on the fight's
 * DarenFightUI, so the fight drives question display, timer, answer results and item use through
 * them. It looks up the question panel, answer ball, timer, score bar and three prop buttons; the
 * prop arrays are indexed 1 to 3, with slot 0 unused or holding the Props container. Clicking a
 * prop only records its ID on the shared DarenFight, and the later ShowUseItem callback posts a
 * message, refreshes counts and prices, and notifies the answer view. Scores count up on the bar
 * through a coroutine that resumes from the last value shown.
 */
using UnityEngine;
using System.Collections;
using System;
using FenvoTec;

public class UI_fights3 : UIControl
{
    /// <summary>
    /// Pay table row for each prop index; slot 0 has no prop.
    /// </summary>
    private static readonly ushort[] PROP_PAY_IDS = new ushort[] { 0, 1008, 1009, 1010 };
    private Stage _stageParticle;
    private DarenStage _darenStage;
    private DarenFight _darenFight;
    private GameObject _GoAnswer;
    private UILabel _labTimer;
    private UILabel _score;
    private UISprite _scoreBar;
    private UIDarenQuestion _objQuestion;
    private UIDarenAnswer _objAnswer;
    private UInt32 _maxScore;
    private UInt32 _currentScore;
    /// <summary>
    /// Last value shown by the count-up. It is kept between UpdateScore calls, so the next
    /// animation starts from it.
    /// </summary>
    private UInt32 _progressScore;
    GameObject[] _GoRoots = new GameObject[2];
    GameObject[] _GoProps = new GameObject[4];
    UILabel[] _diamonds = new UILabel[4];
    UISprite[] _diamondIcons = new UISprite[4];
    /// <summary>
    /// Per-prop usage cap, used to compute the remaining uses in the message: prop 1 allows 10 uses
    /// and props 2 and 3 allow five each.
    /// </summary>
    ushort[] _useAmountLimits = new ushort[] { 0, 10, 5, 5 };
    /// <summary>
    /// Bag counts cached by UpdateItem. ShowUseMessage reads them before they are refreshed.
    /// </summary>
    ushort[] _ItemAmounts = new ushort[4];
    protected override void Create()
    {
        _stageParticle = CommonObject<Stage>.Object;
        _darenStage = CommonObject<DarenStage>.Object;
        _darenFight = CommonObject<DarenFight>.Object;
        // FightUI must be a DarenFightUI. Otherwise the as-cast yields null and the first
        // assignment below throws.
        var fightUI = _darenFight.FightUI as DarenFightUI;
        fightUI.ShowQuestion = ShowQuestion;
        fightUI.ShowQuestion2 = ShowQuestion2;
        fightUI.UpdateTimer = UpdateTimer;
        fightUI.ShowUnanswer = ShowUnanswer;
        fightUI.ShowAnswerResult = ShowAnswerResult;
        fightUI.ShowAnswer = ShowAnswer;
        fightUI.ShowUseItem = ShowUseItem;

        var collection = GetComponent<PrefabControl>();
        var container = collection.CloneObject.transform;
        GetObject(container, "G01", out _GoRoots[1]);
        GetObject<UILabel>(container, "ScoreBar/L01", out _score);
        GetObject<UISprite>(container, "ScoreBar/Article_In", out _scoreBar);
        GetObject<UILabel>(container, "count", out _labTimer);
        GetObject(container, "ball", out _GoAnswer);
        GetObject(container, "Props", out _GoProps[0]);
        GetObject(_GoProps[0], "Prop01", out _GoProps[1]);
        GetObject(_GoProps[0], "Prop02", out _GoProps[2]);
        GetObject(_GoProps[0], "Prop03", out _GoProps[3]);

        // Starts at 1 because _GoProps[0] is the Props container, not a prop. A missing pay row
        // shows "?" instead of a price.
        for (int i = 1; i < _diamonds.Length; i++)
        {
            GetObject<UILabel>(_GoProps[i], "L02/L00", out _diamonds[i]);
            GetObject<UISprite>(_GoProps[i], "L02/diamond", out _diamondIcons[i]);
            R_Pay data;
            if (TableData.GetData((int)PROP_PAY_IDS[i], out data))
                _diamonds[i].text = data.Price.ToString();
            else
                _diamonds[i].text = "?";
        }

        _objQuestion = new UIDarenQuestion(_GoRoots[1]);
        _objAnswer = new UIDarenAnswer(_GoAnswer);

        UIEventListener.Get(_GoProps[1]).onClick = delegate { UseItem(1); };
        UIEventListener.Get(_GoProps[2]).onClick = delegate { UseItem(2); };
        UIEventListener.Get(_GoProps[3]).onClick = delegate { UseItem(3); };
        UpdateItem();
    }

    void ShowUseMessage()
    {
        // Shows nothing when the fight reports a nonzero use result or when no item is selected.
        if (_darenFight.UseResultID != 0) return;
        if (_darenFight.UseItemID <= 0) return;
        R_Item r_item;
        string msg = null;
        if (TableExtra.GetDarenItems(TableData.GetTable<R_Item>()).TryGetValue((int)_darenFight.UseItemID, out r_item))
        {
            // ShowUseItem calls this before UpdateItem, so _ItemAmounts still holds the count from
            // before this use. A positive count gives the "use item" text and zero gives the "buy
            // item" text. Remaining uses are the cap minus UseItemTimes; for example, prop 2 with
            // a cap of 5 used twice shows 3.
            if (_ItemAmounts[_darenFight.UseItemID] > 0)
                msg = string.Format("使用道具：{0}，剩餘可用次數：{1}", r_item.Name, _useAmountLimits[_darenFight.UseItemID] - _darenFight.UseItemTimes);
            else
                msg = string.Format("購買道具：{0}，剩餘可用次數：{1}", r_item.Name, _useAmountLimits[_darenFight.UseItemID] - _darenFight.UseItemTimes);

            UIStation.Class<MessageUI>().MessageShow(msg, eMessageUIType.Move);
        }
    }

    void UpdateItem()
    {
        UILabel labelName;
        UILabel labelAmount;

        var bag = PlayerControl.CurrentControl.PlayerData.ItemBag;
        for (int i = 1; i < _GoProps.Length; i++)
        {
            GetObject<UILabel>(_GoProps[i], "L01", out labelName);
            GetObject<UILabel>(labelName.transform, "L00", out labelAmount);
            // The bag is indexed by prop index, so prop 2 reads bag[2].
            _ItemAmounts[i] = bag[i];
            labelAmount.text = _ItemAmounts[i].ToString();

            // update position
            var posLabelName = labelName.transform.localPosition;
            // The amount label is a child of the name label and sits just past the name text. The
            // name is then shifted left by half the combined width to centre the pair: name width
            // 60, spacing 2 and amount width 20 give amount x 62 and name x -41.
            var posLabelAmount = Vector3.zero;
            posLabelAmount.x = labelName.width + labelName.spacingX;
            posLabelName.x = -(posLabelAmount.x + labelAmount.width) / 2f;
            labelName.transform.localPosition = posLabelName;
            labelAmount.transform.localPosition = posLabelAmount;

            // With none in the bag, the price shows when a pay row exists and the player's
            // diamonds cover it. Otherwise the button is disabled and both the name and the price
            // are hidden. With stock, the name and count show and the price is hidden.
            if (_ItemAmounts[i] == 0)
            {
                R_Pay data;
                if (!TableData.GetData((int)PROP_PAY_IDS[i], out data) || PlayerControl.CurrentControl.PlayerData.Diamond < data.Price)
                {
                    _GoProps[i].GetComponent<UIButton>().isEnabled = false;
                    labelName.gameObject.SetActive(false);
                    _diamonds[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    labelName.gameObject.SetActive(false);
                    _diamonds[i].transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                labelName.gameObject.SetActive(true);
                _diamonds[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    void UseItem(byte itemID)
    {
        // Only records the choice. The DarenFightUI ShowUseItem callback set up in Create is what
        // shows the message and refreshes the props.
        _darenFight.UseItemID = itemID;
    }

    void ShowUseItem()
    {
        ShowUseMessage();
        UpdateItem();
        _objAnswer.ShowUseItem();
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
        // Copies the current stage ID onto the fight before the question is shown.
        _darenFight.StageID = _darenStage.StageData.ID;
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
            // Floors the countdown and clamps it to 0..FightSeconds: 7.8 shows 7, and -0.3 floors
            // to -1 and shows 0.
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
        // The step is fixed at one tenth of the gap, at least 1, and the loop ticks every 0.1 s.
        // Going from 0 to 250 takes 10 ticks of 25, and from 0 to 5 takes 5 ticks of 1. The last
        // step is capped at the target.
        UInt32 stepScore = Math.Max(1, (_currentScore - _progressScore) / 10);
        while (_progressScore < _currentScore)
        {
            _progressScore += stepScore;
            if (_progressScore > _currentScore)
                _progressScore = _currentScore;
            _score.text = _progressScore.ToString();
            // The fill is progress over max; for example, 250 of 1000 gives 0.25.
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
