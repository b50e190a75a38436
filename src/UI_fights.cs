/*
 * Runs the main quiz fight screen: question, answer ball, countdown, score bar and three props
 * that can be used or bought. Create hooks its methods into the DarenFightUI delegates so the
 * fight logic calls back into this view, and builds the UIDarenQuestion and UIDarenAnswer helpers
 * on their roots. Prop buttons only record the chosen item on DarenFight; the fight then calls
 * ShowUseItem, which reports the use, refreshes counts and buttons, and updates the answer view.
 * Scores animate toward their target with a coroutine.
 */
using System;
using Cross;
using FenvoTec;
using System.Collections;
using UnityEngine;

public class UI_fights : UIControl
{
    Stage _stageParticle;
    DarenStage _darenStage;
	DarenFight _darenFight;

	/// <summary>
	/// Only index 1 is bound and used.
	/// </summary>
	GameObject[] _GoRoots = new GameObject[2];
	GameObject  _GoAnswer;
	GameObject[] _GoProps = new GameObject[4];

	UILabel _labTimer;
    UILabel _score;
    UISprite _scoreBar;

	UILabel[] _diamonds = new UILabel[4];
    UISprite[] _diamondIcons = new UISprite[4];

    /// <summary>
    /// Props use indices 1 to 3 in this and the parallel arrays; index 0 is unused. The IDs are pay
    /// table keys for each prop's price.
    /// </summary>
    static readonly ushort[] PROP_PAY_IDS = {0, 1008, 1009, 1010,};
    /// <summary>
    /// Per-prop use limits used in the remaining-count message.
    /// </summary>
    ushort[] _useAmountLimits = { 0, 10, 5, 5 };

	UIDarenQuestion _objQuestion;
	UIDarenAnswer _objAnswer;

    /// <summary>
    /// Counts read from the item bag by UpdateItem, kept so ShowUseMessage can tell a use from a
    /// purchase.
    /// </summary>
    ushort[] _ItemAmounts = new ushort[4];

    private uint _maxScore;
    private uint _currentScore;
    /// <summary>
    /// Score shown so far by the animation; it climbs toward _currentScore.
    /// </summary>
    private uint _progressScore;

    protected override void Create()
    {
		_stageParticle = CommonObject<Stage>.Object;
        _darenStage = CommonObject<DarenStage>.Object;
		_darenFight = CommonObject<DarenFight>.Object;

		// The cast assumes FightUI is a DarenFightUI; these assignments are how the fight logic
		// reaches this view.
		DarenFightUI ui = _darenFight.FightUI as DarenFightUI;
		ui.ShowQuestion = ShowQuestion;
		ui.ShowQuestion2 = ShowQuestion2;
		ui.UpdateTimer = UpdateTimer;
		ui.ShowUnanswer = ShowUnanswer;
		ui.ShowAnswerResult = ShowAnswerResult;
		ui.ShowAnswer = ShowAnswer;
		ui.ShowUseItem = ShowUseItem;

        PrefabControl pClone = GetComponent<PrefabControl>();
        Transform     trans  = pClone.CloneObject.transform;

		UIControl.GetObject(trans, "G01", out _GoRoots[1]);

        UIControl.GetObject(trans, "ScoreBar/L01", out _score);
        UIControl.GetObject(trans, "ScoreBar/Article_In", out _scoreBar);

        UIControl.GetObject(trans, "count", out _labTimer);

        UIControl.GetObject(trans, "ball", out _GoAnswer);

        UIControl.GetObject(trans, "Props", out _GoProps[0]);
        UIControl.GetObject(_GoProps[0], "Prop01", out _GoProps[1]);
        UIControl.GetObject(_GoProps[0], "Prop02", out _GoProps[2]);
        UIControl.GetObject(_GoProps[0], "Prop03", out _GoProps[3]);

        for (int i = 1; i < _diamonds.Length; i++)
        {
            UIControl.GetObject(_GoProps[i], "L02/L00", out _diamonds[i]);
            UIControl.GetObject(_GoProps[i], "L02/diamond", out _diamondIcons[i]);

            R_Pay propPay = null;
            // A missing pay row shows "?" in place of the price.
            if (TableData.GetData(PROP_PAY_IDS[i], out propPay))
            {
                _diamonds[i].text = propPay.Price.ToString();
            }
            else
            {
                _diamonds[i].text = "?";
            }
        }

		_objQuestion = new UIDarenQuestion(_GoRoots[1]);
		_objAnswer = new UIDarenAnswer(_GoAnswer);
        
        UIEventListener.Get(_GoProps[1]).onClick = (go) =>
        {
            UseItem(1);
        };
        UIEventListener.Get(_GoProps[2]).onClick = (go) =>
        {
            UseItem(2);
        };
        UIEventListener.Get(_GoProps[3]).onClick = (go) =>
        {
            UseItem(3);
        };

        UpdateItem();
    }

    private void ShowUseMessage()
    {        
        if (_darenFight.UseResultID != 0)
        {
            return;
        }

        // IDs of zero or below mean no prop was used; together with a non-zero UseResultID this
        // returns without a message.
        if (_darenFight.UseItemID <= 0)    //  沒用道具
        {
            return;
        }

        string message = null;

        R_Item item;
        if (TableExtra.GetDarenItems(TableData.GetTable<R_Item>()).TryGetValue(_darenFight.UseItemID, out item))
        {
            // Runs before UpdateItem in ShowUseItem, so _ItemAmounts still holds the count from
            // before the use: a positive count reads as a use, zero as a purchase.
            if (_ItemAmounts[_darenFight.UseItemID] > 0)//使用道具
            {
                // Remaining uses are the limit minus UseItemTimes; with limit 5 and 2 times used
                // it shows 3.
                message = string.Format("使用道具：{0}，剩餘可用次數：{1}", item.Name, _useAmountLimits[_darenFight.UseItemID] - _darenFight.UseItemTimes);
            }
            else//購買道具
            {
                message = string.Format("購買道具：{0}，剩餘可用次數：{1}", item.Name, _useAmountLimits[_darenFight.UseItemID] - _darenFight.UseItemTimes);
            }

            UIStation.Class<MessageUI>().MessageShow(message, eMessageUIType.Move);
        }
    }

    private void UpdateItem()
    {
        UILabel itemLabel;
        UILabel itemValue;
        
        ItemBag bag = PlayerControl.CurrentControl.PlayerData.ItemBag;
        for (int i = 1; i < _GoProps.Length; i++)
        {
            UIControl.GetObject(_GoProps[i], "L01", out itemLabel);
            UIControl.GetObject(itemLabel.transform, "L00", out itemValue);

            // The bag is indexed by prop index, so bag slot i must match prop i.
            _ItemAmounts[i] = bag[i];
            itemValue.text = _ItemAmounts[i].ToString();

            Vector3 pos = itemLabel.transform.localPosition;
            Vector3 relativePos = Vector3.zero;

            relativePos.x = itemLabel.width + itemLabel.spacingX;
            // Centres the label and value pair: label width 60, spacing 4 and value width 20 put
            // the value at 64 and the label at -42.
            pos.x = -(relativePos.x + itemValue.width)/2;

            itemLabel.transform.localPosition = pos;
            itemValue.transform.localPosition = relativePos;

            if (_ItemAmounts[i] == 0)
            {
                R_Pay propPay = null;
                // With none owned, the button is disabled when there is no price row or the
                // player's diamonds fall short; otherwise the price is shown in place of the
                // count.
                if (!TableData.GetData(PROP_PAY_IDS[i], out propPay) || PlayerControl.CurrentControl.PlayerData.Diamond < propPay.Price)
                {
                    _GoProps[i].GetComponent<UIButton>().isEnabled = false;
                    itemLabel.gameObject.SetActive(false);
                    _diamonds[i].transform.parent.gameObject.SetActive(false);
                                         
                }
                else
                {
                    itemLabel.gameObject.SetActive(false);
                    _diamonds[i].transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                itemLabel.gameObject.SetActive(true);
                _diamonds[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    private void UseItem(byte itemID)
    {        
        // Only records the choice on the shared fight object.
        _darenFight.UseItemID = itemID;
    }

	private void ShowUseItem()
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
		// Stops this component's coroutines before the new question starts.
		StopAllCoroutines();

        _labTimer.gameObject.SetActive(false);
		_objQuestion.StartQuestion ();
		_objAnswer.StartQuestion ();
	}

	private void ShowQuestion2()
    {
		_objAnswer.StartQuestion2 ();
		_labTimer.text = _darenStage.StageData.FightSeconds.ToString();
		_labTimer.gameObject.SetActive (true);
	}
	
	private void UpdateTimer()
    {
		if (_darenFight.IsTimeout)
		{
			_labTimer.gameObject.SetActive(false);
		}
		else
		{
			int curSeconds = Mathf.FloorToInt(_darenFight.CountdownTime);
			// Floors then clamps to 0 through FightSeconds; 7.8 shows 7 and -0.3 floors to -1 and
			// shows 0.
			_labTimer.text = Mathf.Clamp(curSeconds, 0, _darenStage.StageData.FightSeconds).ToString();
		}
	}

	private void ShowUnanswer()
    {
		_objAnswer.ShowUnanswer ();
	}
	
	private void ShowAnswerResult()
    {
		UpdateScore(_darenFight.TotalScore, _darenStage.MaxScore);

		_objAnswer.ShowAnswerResult ();
	}

    public void UpdateScore(uint score, uint maxScore)
    {
        // A zero max or zero score resets the bar and the progress, so the next animation starts
        // from 0.
        if (maxScore <= 0 || score <= 0)
        {
            _maxScore = 0;
            _currentScore = 0;
            _progressScore = 0;

            _score.text = _currentScore.ToString();
            _scoreBar.fillAmount = 0;
        }
        else
        {
            _maxScore = maxScore;
            _currentScore = score;

            // The coroutine runs on the score bar's component, not this one.
            _scoreBar.StartCoroutine(ShowScoreAccumulativeEffect());
        }
    }

    private IEnumerator ShowScoreAccumulativeEffect()
    {
        // Ten steps of at least 1; from 0 to 95 the step is 9, reaching 90 after ten ticks and
        // capping at 95 on the eleventh, 0.1 seconds apart. If the target is not above the shown
        // score, the loop does not run.
        uint stepScore = Math.Max(1, (_currentScore - _progressScore) / 10);

        while (_progressScore < _currentScore)
        {
            _progressScore += stepScore;
            if (_progressScore > _currentScore)
            {
                _progressScore = _currentScore;
            }
            
            _score.text = _progressScore.ToString();

            // The score path only gets here with a non-zero max, so the division is defined.
            _scoreBar.fillAmount = (float)_progressScore / _maxScore;

            yield return new WaitForSeconds(0.1f);
        }
    }

	private void ShowAnswer()
    {
		_labTimer.gameObject.SetActive (false);
		// Hides the countdown before revealing the right answer.
		_objAnswer.ShowCorrectAnswer ();
	}
}
