/*
 * Builds the stage list of the Daren event. Each Daren stage whose time window contains the server
 * time becomes an item in a horizontal container, and clicking one stores it on the shared
 * DarenStage and requests its info. Two arrow buttons scroll the list and show only while content
 * lies beyond that side. UIDarenStageItem draws one stage: name, icon, tries used, the coin or
 * diamond price of the next try, a weekday label, and markers for limited time and rewards.
 */
using UnityEngine;
using MathLib;
using FenvoTec;
using DataTable;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class UI_Daren_O : UIControl
{
        UIButton m_BtnRule;
        UIButton m_BtnSchedule;

        private DarenStage _stage;
        private GameObject _GoClose;

        private UIScrollView _scrollview;
        private UIGrid _scrollGrid;
        private UIContainer _stageContainer;
        private GameObject _stageItem;
        private GameObject[] _GoScrollDir = new GameObject[2];
        /// <summary>
        /// Limits on the panel's local x: button 0 shows while the panel sits below x, and button 1
        /// while it sits above y.
        /// </summary>
        private Vector2 _scrollRange;

        protected override void Create()
        {
            _stage = CommonObject<DarenStage>.Object;
            PrefabControl pCtrl = GetComponent<PrefabControl>();
            Transform tf = pCtrl.CloneObject.transform;
            m_BtnRule = pCtrl.CloneObject.RegisterBtn("Btn_Rule", OnBtnRuleClick);
            m_BtnSchedule = pCtrl.CloneObject.RegisterBtn("Btn_Schedule", OnBtnScheduleClick);

            GetObject(tf, "Btn_Cancel", out _GoClose);

            GetObject<UIScrollView>(tf, "Scroll View", out _scrollview);
            GetObject<UIGrid>(tf, "Scroll View", out _scrollGrid);
            GetObject(tf, "Scroll View/Item1", out _stageItem);
            GetObject(tf, "Button02", out _GoScrollDir[0]);
            GetObject(tf, "Button01", out _GoScrollDir[1]);

            UIEventListener.Get(_GoClose).onClick = delegate(GameObject go)
            {
                _stage.HideStage();
                _stage.ShowActivityCenter();
            };

            UIEventListener.Get(_GoScrollDir[0]).onClick = delegate(GameObject go)
            {
                _scrollview.Scroll(-10);
            };
            UIEventListener.Get(_GoScrollDir[1]).onClick = delegate(GameObject go)
            {
                _scrollview.Scroll(10);
            };

            // The component is added to the template before AddPrefab, so the registered template
            // carries UIDarenStageItem.
            _stageItem.AddComponent<UIDarenStageItem>();

            // UIDarenStageItem.DelegateProcess binds the first entry to the item's click, with the
            // item's GameObject as argument.
            Delegate[] delegates = { (UIEventListener.VoidDelegate)OnSelectedStage };
            _stageContainer = _scrollview.gameObject.AddComponent<UIContainer>();
            _stageContainer.AddPrefab("stage_item", _stageItem);
            _stageContainer.Delegates = delegates;

            List<R_Stage> stages = TableExtra.GetDarenStages(TableData.GetList<R_Stage>());
            Vector3 position = Vector3.zero;
            DateTime now = PlayerControl.CurrentControl.ServerTime;
            for (int i = 0; i < stages.Count; ++i)
            {
                R_Stage stage = stages[i];
                // Stages without a time entry are never listed.
                if (stage.TimeID == 0)
                {
                    continue;
                }

                R_Time time;
                if (!TableData.GetData<R_Time>(stage.TimeID, out time))
                {
                    continue;
                }

                DateTime begin;
                DateTime end;

                // A zero start year means the window recurs daily: the start is today's date at
                // sHour:sMinute.
                if (0 == time.sYear)
                {
                    begin = new DateTime(now.Year, now.Month, now.Day, time.sHour, time.sMinute, 0);
                }
                else
                {
                    begin = new DateTime(time.sYear, time.sMonth, time.sDay, time.sHour, time.sMinute, 0);
                }
                // A zero end year puts the end on the start's date. For example, with a start of
                // 10:00 and an end of 12:00, a server time of 11:30 is listed but 12:00 is not. An
                // end earlier than the start gives end before begin, and the stage is then always
                // skipped.
                if (0 == time.eYear)
                {
                    end = new DateTime(begin.Year, begin.Month, begin.Day, time.eHour, time.eMinute, 0);
                }
                else
                {
                    end = new DateTime(time.eYear, time.eMonth, time.eDay, time.eHour, time.eMinute, 0);
                }
                // Equal begin and end turn the window check off, so the stage is listed at any
                // time.
                if (begin != end)
                {
                    if (now < begin || now >= end)
                    {
                        continue;
                    }
                }

                // Items sit one cell width apart on increasing x: with cellWidth 200 they are at
                // 0, 200 and 400.
                _stageContainer.AddItem("stage_item", stage, position);
                position.x += _scrollGrid.cellWidth;
            }

            Vector2 viewSize = _stageContainer.GetBoundSize();
            _scrollRange = Vector2.zero;
            _scrollRange.x = _scrollview.transform.localPosition.x - 30;
            // Example: a scroll view at x 0, content 1000 wide, cellWidth 200 and clip width 800
            // give x = -30 and y = 0 - 1000 - 200 + 800 + 20 = -380.
            _scrollRange.y = _scrollview.transform.localPosition.x - viewSize.x - _stageContainer.GetComponent<UIGrid>().cellWidth + _scrollview.panel.baseClipRegion.z + 20;

            // When every item fits inside the clip width, both arrows stay hidden and no
            // onClipMove handler is added.
            if (viewSize.x <= _scrollview.panel.baseClipRegion.z)
            {
                UpdateScrollButtonVisible(null);
            }
            else
            {
                UpdateScrollButtonVisible(_scrollview.panel);
                _scrollview.panel.onClipMove += UpdateScrollButtonVisible;
            }

            _stageContainer.Refresh();
        }

        /// <summary>
        /// With the example limits, a panel at x 0 shows only button 1, at -400 only button 0, and
        /// at -200 both. A null panel hides both.
        /// </summary>
        void UpdateScrollButtonVisible(UIPanel panel)
        {
            if (null == panel)
            {
                _GoScrollDir[0].SetActive(false);
                _GoScrollDir[1].SetActive(false);
            }
            else
            {
                _GoScrollDir[0].SetActive(_scrollRange.x > panel.transform.localPosition.x);
                _GoScrollDir[1].SetActive(_scrollRange.y < panel.transform.localPosition.x);
            }
        }

        /// <summary>
        /// Items whose data is not an R_Stage are ignored. StageData is set before
        /// RequestStageInfo, and the stage info screen reads it for the remaining challenge count.
        /// </summary>
        void OnSelectedStage(GameObject go)
        {
			UIContainerItem item = go.GetComponent<UIContainerItem>();
			R_Stage stage = item.Data as R_Stage;
            if (null == stage)
            {
                return;
            }

            _stage.StageData = stage;
			_stage.RequestStageInfo();
        }

        /// <summary>
        /// Both rule buttons open EventRuleUI with a callback that picks its rule page: Daren for
        /// the rule button and Activity01 for the schedule button.
        /// </summary>
        public void OnBtnRuleClick(GameObject iObj)
        {
            UIStation.Class<EventRuleUI>().Show(SetRuleType);
        }
        public void SetRuleType()
        {
            UIStation.Class<EventRuleUI>().SetRuleType(eEventRuleType.Daren);
        }

        public void OnBtnScheduleClick(GameObject iObj)
        {
            UIStation.Class<EventRuleUI>().Show(SetRuleTypeActivity);
        }
        public void SetRuleTypeActivity()
        {
            UIStation.Class<EventRuleUI>().SetRuleType(eEventRuleType.Activity01);
        }
}

/// <summary>
/// One stage entry in the list. Refresh redraws it from _data, and does nothing unless that data is
/// an R_Stage.
/// </summary>
public class UIDarenStageItem : UIContainerItem
{
    private UISprite _stageIcon;
    private UILabel _stageName;
    private UILabel[] _remainTimes = new UILabel[2];
    private UILabel[] _coin = new UILabel[3];
    private UISprite _coinIcon;
    private UILabel[] _diamond = new UILabel[3];
    private UISprite _diamondIcon;
    private UILabel _remainTime0;
    private GameObject _GoNew;
    private UILabel _timelabel;
    private GameObject _GoReward;
    private DarenStage _stage;

    private GameObject[] _GoStarEffect = new GameObject[2];
    private Color _darkBallColor = new Color(140f / 255, 150f / 255f, 160f / 255f, 1.0f);

    /// <summary>
    /// L02/L00 and the L03 and L04 children sit under their row labels, so Refresh positions them
    /// relative to those labels.
    /// </summary>
    protected override void Awake()
    {
        _stage = CommonObject<DarenStage>.Object;
        GetObject<UISprite>(transform, "S01", out _stageIcon);
        GetObject<UILabel>(transform, "L01", out _stageName);
        GetObject<UILabel>(transform, "L02", out _remainTimes[0]);
        GetObject<UILabel>(transform, "L02/L00", out _remainTimes[1]);
        GetObject<UILabel>(transform, "L03", out _coin[0]);
        GetObject<UISprite>(transform, "L03/coin", out _coinIcon);
        GetObject<UILabel>(transform, "L03/L00", out _coin[1]);
        GetObject<UILabel>(transform, "L03/L01", out _coin[2]);
        GetObject<UILabel>(transform, "L04", out _diamond[0]);
        GetObject<UISprite>(transform, "L04/diamond", out _diamondIcon);
        GetObject<UILabel>(transform, "L04/L00", out _diamond[1]);
        GetObject<UILabel>(transform, "L04/L01", out _diamond[2]);
        GetObject<UILabel>(transform, "L05", out _remainTime0);
        GetObject<UILabel>(transform, "TimeLabel", out _timelabel);

        GetObject(transform, "TimeLimit", out _GoNew);
        GetObject(transform, "word07", out _GoReward);

    }

    protected override void Refresh()
    {
        R_Stage stage = _data as R_Stage;
        if (null == stage)
        {
            return;
        }
        PlayerControl pc = PlayerControl.CurrentControl;

        // Count stored under the stage's CheckSign. The label shows CheckNum minus this count, and
        // the count also picks the price row.
        ushort remainTime = pc.PlayerData.StaticSignCount.GetCount(stage.CheckSign);

        _stageName.text = stage.Name;
        _stageIcon.LoadSprite(stage.Icon);
        // Example: CheckNum 3 and a count of 1 show 2/3.
        _remainTimes[1].text = String.Format("{0}/{1}", stage.CheckNum - remainTime, stage.CheckNum);
        Vector3 position = _remainTimes[0].transform.localPosition;
        // Centres the label pair: the parent moves left by half the combined width, and the child
        // sits just after the parent's text. Widths of 100 and 40 give -70 for the parent and 100
        // for the child.
        position.x = -(_remainTimes[0].width + _remainTimes[1].width) / 2;
        _remainTimes[0].transform.localPosition = position;
        position.y = 0;
        position.x = _remainTimes[0].width;
        _remainTimes[1].transform.localPosition = position;

        Vector3 first = Vector3.zero, second = Vector3.zero, third = Vector3.zero;

        // A count of 0 shows the coin price, 1 the diamond price, and 2 or more the _remainTime0
        // label with no price.
        if (0 == remainTime)
        {
            _coin[0].gameObject.SetActive(true);
            _diamond[0].gameObject.SetActive(false);
            _remainTime0.gameObject.SetActive(false);
            _coin[1].text = stage.SpendCoin.ToString();
            // Each piece is placed after the previous width plus spacing, then the row is centred.
            // Widths 60, 30, 40 and 50 with no spacing give 60, 90 and 130, and the row moves to
            // -(130 + 50) / 2 = -90.
            first.x = _coin[0].width + _coin[0].spacingX;
            second.x = first.x + _coinIcon.width + _coin[1].spacingX;
            third.x = second.x + _coin[1].width + _coin[1].spacingX;
            position = _coin[0].transform.localPosition;
            position.x = -(third.x + _coin[2].width) / 2;
            _coin[0].transform.localPosition = position;
            _coinIcon.transform.localPosition = first;
            _coin[1].transform.localPosition = second;
            _coin[2].transform.localPosition = third;

        }
        else if (1 == remainTime)
        {
            _coin[0].gameObject.SetActive(false);
            _diamond[0].gameObject.SetActive(true);
            _remainTime0.gameObject.SetActive(false);
            _diamond[1].text = stage.SpendDiamond.ToString();
            // Same layout as the coin row, using the diamond widgets.
            first.x = _diamond[0].width + _diamond[0].spacingX;
            second.x = first.x + _diamondIcon.width + _diamond[1].spacingX;
            third.x = second.x + _diamond[1].width + _diamond[1].spacingX;
            position = _diamond[0].transform.localPosition;
            position.x = -(third.x + _diamond[2].width) / 2;
            _diamond[0].transform.localPosition = position;
            _diamondIcon.transform.localPosition = first;
            _diamond[1].transform.localPosition = second;
            _diamond[2].transform.localPosition = third;
        }
        else
        {
            _coin[0].gameObject.SetActive(false);
            _diamond[0].gameObject.SetActive(false);
            _remainTime0.gameObject.SetActive(true);
        }

        // _GoNew is the TimeLimit object, shown for stages flagged IsTimeOpen.
        _GoNew.SetActive(stage.IsTimeOpen);
        R_Time time;
        if (!TableData.GetData<R_Time>(stage.TimeID, out time))
        {
            _timelabel.text = string.Empty;
        }
        else
        {
            string text;
            // A Week code missing from _dictWeek leaves the label empty, just as a missing R_Time
            // entry does.
            if (!_dictWeek.TryGetValue(time.Week, out text))
            {
                _timelabel.text = string.Empty;
            }
            else
            {
                _timelabel.text = text;
            }
        }
        // The reward marker shows when an R_Gift shares the stage's ID.
        R_Gift reward = TableData.GetData<R_Gift>(stage.ID);
        _GoReward.SetActive(null != reward);
    }

    /// <summary>
    /// Clicking the item passes its GameObject to the first delegate, which is OnSelectedStage in
    /// the stage list. With no delegates the click is not bound.
    /// </summary>
    public override void DelegateProcess()
    {
        if (null == _delegates || _delegates.Length < 1)
            return;
        UIEventListener.Get(gameObject).onClick = delegate(GameObject obj)
        {
            _delegates[0].DynamicInvoke(new object[] { obj });
        };
    }

    /// <summary>
    /// Labels for R_Time.Week codes 1 to 9, 98 and 99; codes 98 and 99 share the same text.
    /// </summary>
    static readonly Dictionary<int, string> _dictWeek = new Dictionary<int, string> 
    {
        {1, "星期一"},
        {2, "星期二"},
        {3, "星期三"},
        {4, "星期四"},
        {5, "星期五"},
        {6, "星期六"},
        {7, "星期日"},
        {8, "星期一三五"},
        {9, "星期二四六"},
		{98, "每日"},
		{99, "每日"},
    };
}
