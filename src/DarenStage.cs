/*
 * Drives the Daren stage flow: choosing the stage to challenge, showing the map, info and fight
 * UIs, and checking the player's coins or diamonds before asking the server to start a challenge.
 * StageData is the shared state. RequestStageInfo(stageID) or CheckOpenTrafficStage set it, and
 * ShowStageInfo, ShowFight and ChallengeStage read its Kind, costs and sign fields, so one of the
 * setters must run first. OpenFight turns ResultCode into a player message. The two small
 * controllers at the end attach the map and info prefabs.
 */
using KitFramework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DarenStage
{
    public const ushort TRAFFIC_STAGE_ID = 101;             // 交通關卡ID
    public const byte TRAFFIC_STAGE_NUM = 8;

        // 挑戰訊息
    private string[] _challengeMessages = new string[] { string.Empty, "尚未開啟", "金幣不足", "鑽石不足", "挑戰次數達上限" };
    private DarenStageUI _stageUI;                                      // 達人過關(縮圖介面)
    private UIController _fightUI;
    private UIController _stageInfoUI;

    /// <summary>
    /// Can become null through either setter. ShowStageInfo, ShowFight and ChallengeStage
    /// dereference it without a null check.
    /// </summary>
    public R_Stage StageData;                                           // 要挑戰的關卡資料

    public string WinnerName;                                           // 達人名稱
    public string WinnerFBID;                                           // 達人FBID
    public ushort WinnerPicID;                                          // 達人PicID
    public uint HighestScore;                                           // 達人所拿的分數
    public byte ResultCode;                                             // 挑戰結果代碼
    public ushort MaxScore;                                             // 可拿最大分數

    #region Properties

    /// <summary>
    /// Stage information UI.
    /// </summary>
    public UIController StageInfoUI { get { return _stageInfoUI; } }

    /// <summary>
    /// 是否過關。
    /// </summary>
    public bool IsPassed
    {
        // Re-reads the row by StageData's ID from the table. Returns true only when StageData is
        // set, that row exists and the player's static signs contain its PassFlag.
        get
        {
            R_Stage data;
            return StageData != null
              && TableData.GetData<R_Stage>(StageData.ID, out data)
              && PlayerControl.CurrentControl.PlayerData.StaticSign.HasSign(data.PassFlag);
        }
    }
    #endregion

    public void ShowActivityCenter()
    {
        UIStation.Class<ActivityCenterUI>().Show();
    }

    /// <summary>
    /// 顯示 [達人關卡大地圖] 介面。
    /// </summary>
    public void ShowStage()
    {
        _stageUI = UIStation.Class<DarenStageUI>();    // 載入ActivityStructure物件結構
        _stageUI.Show();
    }

    /// <summary>
    /// 顯示 [關卡詳細資訊] 介面。
    /// </summary>
    public void ShowStageInfo()
    {
        //切換關卡介面
        switch ((StageKind)StageData.Kind)
        {
            //交通關卡(一般達人關)
            default:
                // Every kind except Traffic takes this branch. The Traffic branch also hides the
                // main title before showing its own info UI.
                _stageInfoUI = UIStation.Class<DarenStageInfoUI>();     //一般達人關                
                _stageInfoUI.Show();
                break;
            //交通關卡                        
            case StageKind.Traffic:
                    HideMainTitle();

                    _stageInfoUI = UIStation.Class<TrafficDarenUI>();       //交通達人關                        
                    _stageInfoUI.Show();
                break;
        }

    }

    /// <summary>
    /// 顯示 [關卡戰鬥] 介面。
    /// </summary>
    public void ShowFight()
    {
        // Hides the main title and any stage info UI, then switches to battle music and
        // background. It picks the fight UI by stage kind, as ShowStageInfo does.
        HideMainTitle();

        HideStageInfo();

        AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_BATTLE);

        CommonObject<BackGround>.Object.PicType = BackGroundType.SelectStage;

        // 載入類型的主介面                    
        switch ((StageKind)StageData.Kind)
        {
            //交通關卡(一般達人關)
            default:
                _fightUI = UIStation.Class<DarenFightUI>();
                _fightUI.Show();
                break;
            //交通關卡                        
            case StageKind.Traffic:
                _fightUI = UIStation.Class<TrafficFightUI>();
                _fightUI.Show();
                break;
        }
    }

    /// <summary>
    /// 顯示 [主介面] 介面。
    /// </summary>
    public void ShowMainTitle()
    {
        UIStation.Class<MainTitleUI>().Show();
    }

    #region HideMethods

    /// <summary>
    /// 隱藏 [活動中心] 介面。
    /// </summary>
    public void HideActivityCenter()
    {
        // Hides the activity center only when it exists and is currently visible.
        if (UIStation.Exist<ActivityCenterUI>() && UIStation.Class<ActivityCenterUI>().Visible)
        {
            UIStation.Class<ActivityCenterUI>().Hide();
        }
    }

    /// <summary>
    /// 隱藏 [達人關卡大地圖] 介面。
    /// </summary>
    public void HideStage()
    {
        // The Unity object bool check is false for a null or destroyed controller, so calling this
        // before the map was ever shown does nothing.
        if (_stageUI)
            _stageUI.Hide();
    }

    /// <summary>
    /// 隱藏 [關卡詳細資訊] 介面。
    /// </summary>
    public void HideStageInfo()
    {
        if (_stageInfoUI)
            _stageInfoUI.Hide();
    }

    /// <summary>
    /// 隱藏 [關卡戰鬥] 介面。
    /// </summary>
    public void HideFight()
    {
        if (_fightUI)
            _fightUI.Hide();

    }

    /// <summary>
    /// 隱藏 [主介面] 介面。
    /// </summary>
    public void HideMainTitle()
    {
        if (UIStation.Exist<MainTitleUI>())
        {
            UIStation.Class<MainTitleUI>().Hide();
        }
    }
    #endregion
    #region Send

    /// <summary>
    /// 要求關卡資訊。
    /// </summary>
    public void RequestStageInfo()
    {
        // Sends the request for whatever stage is already in StageData and leaves StageData
        // unchanged.
        PlayerControl.CurrentControl.Send_DarenFight_RequestStageInfo();
    }

    /// <summary>
    /// 要求關卡資訊。
    /// </summary>
    /// <param name="stageID">關卡ID。</param>
    public void RequestStageInfo(ushort stageID)
    {
        // StageData takes the lookup result first. The request goes out only when that result is
        // non-null and its ID is above 0.
        StageData = TableData.GetData<R_Stage>(stageID);

        if(StageData != null && StageData.ID > 0) 
            PlayerControl.CurrentControl.Send_DarenFight_RequestStageInfo();
    }

    /// <summary>
    /// 要求挑戰。
    /// </summary>
    public void RequestChallenge()
    {
        PlayerControl.CurrentControl.Send_DarenFight_Challenge();
    }
    #endregion
    #region Challenge

    /// <summary>
    /// 顯示關卡戰鬥。
    /// </summary>
    public void OpenFight()
    {
        // None means there is no outcome to report. Any code below the message table's length
        // shows its table entry. Larger codes show a generic error with the number, e.g.
        // ResultCode 9 appends 9 to the error text.
        if (ResultCode == (byte)ChallengeType.None)
        {
            // 無
            return;
        }

        if (ResultCode < _challengeMessages.Length)
        {
            UIStation.Class<MessageUI>().MessageShow(_challengeMessages[ResultCode], eMessageUIType.Move);
        }
        else
        {
            UIStation.Class<MessageUI>().MessageShow(string.Format("挑戰發生錯誤：{0}", ResultCode), eMessageUIType.Move);
        }
    }

    /// <summary>
    /// 挑戰關卡。
    /// </summary>
    public void ChallengeStage()
    {
        PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
        // The count of the stage's CheckSign picks the payment path: 0 pays coins, 1 pays
        // diamonds, and any higher count is refused.
        ushort signCount = playerData.StaticSignCount.GetCount(StageData.CheckSign);
        
        switch(signCount)
        {
            case 0:
                // Example: with 50 coins and a SpendCoin of 100, the lack-of-coins message is
                // shown and no request is sent.
                if (playerData.Coin < StageData.SpendCoin)
                {
                    UIStation.Class<MessageUI>().MessageShow(_challengeMessages[(byte)ChallengeType.LackCoin], eMessageUIType.Move);
                    return;
                }

                break;

            case 1:
                AddDiamond addDiamond = CommonObject<AddDiamond>.Object;

                addDiamond.NeedDiamond = StageData.SpendDiamond;

                // A true result from ShowPrompt stops the challenge here. A false result falls
                // through to the request.
                if (addDiamond.ShowPrompt())
                    return;

                break;

            default:
                UIStation.Class<MessageUI>().MessageShow(_challengeMessages[(byte)ChallengeType.Fail], eMessageUIType.Move);
                return;
        }

        // Reached only after the check for the matching count passed.
        RequestChallenge();
    }
    #endregion
    public void UpdateItem()
    {
        // The cast gives null when the current info UI is not a DarenStageInfoUI, and then nothing
        // is updated. Nothing happens either when no UpdateItem handler is registered.
        DarenStageInfoUI stageInfo = _stageInfoUI as DarenStageInfoUI;

        if(stageInfo && stageInfo.UpdateItem != null)
            stageInfo.UpdateItem();
    }

    public bool CheckOpenTrafficStage()
    {
        // Picks the first traffic stage, in list order, whose time window contains the server
        // time. It stores that stage in StageData, or null when none matches, and returns whether
        // one was found.
        List<R_Stage> data = TableExtra.GetTrafficStages(TableData.GetList<R_Stage>());
        List<R_Stage> selectedTrafficData = new List<R_Stage>();
        R_Stage stageData;
        R_Time timeData;
        DateTime startTime, endTime;
        DateTime nowTime = PlayerControl.CurrentControl.ServerTime;

        for (int i = 0; i < data.Count; i++)
        {
            stageData = data[i];

            // 判斷時間
            if(stageData.TimeID == 0)
            {
                // A TimeID of 0, or a TimeID with no time row, means the stage has no window and
                // is always selected.
                selectedTrafficData.Add(stageData);
                continue;
            }
            else if(!TableData.GetData<R_Time>(stageData.TimeID, out timeData))
            {
                selectedTrafficData.Add(stageData);
                continue;
            }

            // A zero start year places the start today at sHour:sMinute. Otherwise the full start
            // date from the row is used.
            if (timeData.sYear == 0)
                startTime = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day,
                                         timeData.sHour, timeData.sMinute, 0);
            else
                startTime = new DateTime(timeData.sYear, timeData.sMonth, timeData.sDay,
                                         timeData.sHour, timeData.sMinute, 0);


            // A zero end year puts the end on the start's date at eHour:eMinute.
            if(timeData.eYear == 0)
                endTime = new DateTime(startTime.Year, startTime.Month, startTime.Day,
                                       timeData.eHour, timeData.eMinute, 0);
            else
                endTime = new DateTime(timeData.eYear, timeData.eMonth, timeData.eDay,
                                       timeData.eHour, timeData.eMinute, 0);

            // Equal start and end count as always open. Otherwise the window includes its start
            // and excludes its end. Example: a 09:00 to 18:00 window keeps the stage at 12:00 and
            // skips it at 08:59 or 18:00.
            if (startTime != endTime && (nowTime < startTime || nowTime >= endTime))
                continue;

            selectedTrafficData.Add(stageData);
        }

        // Only the first match becomes StageData, and later matches are ignored.
        if (selectedTrafficData.Count > 0)
            StageData = selectedTrafficData[0];
        else
            StageData = null;

        return StageData != null;
    }
}
#region DarenInfo
public class DarenStageInfoUI : UIController, IUIPrefab
{
    /// <summary>
    /// Handler that DarenStage.UpdateItem calls when it is set. Nothing in this class assigns it.
    /// </summary>
    public Action UpdateItem;

    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        // Stores slot 1 of the prefab objects and adds the info-screen behaviour to it.
        UI = go[1];
        UI.AddComponent<UI_Daren>();
    }

    protected override void Create()
    {

    }
}
#endregion
#region DarenLevelSelect
public class DarenStageUI : UIController, IUIPrefab
{

    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        // Slot 1 gets the map behaviour, and Create adds nothing further.
        UI = go[1];
        UI.AddComponent<UI_Daren_O>();
    }

    protected override void Create()
    {
    }
}


#endregion
