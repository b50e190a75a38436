/*
 * Picks which ad-work table rows the mission screen lists, by checking each row against whether
 * its app is installed, the player's sign records and a per-mission integer saved in PlayerPrefs
 * under "Mission_{ID}". Reading HasReadData rebuilds the list, and as it classifies rows it can
 * save new mission values, show reward text and grant a diamond reward, so each read has side
 * effects. IsOpenMission reads it once to choose between showing MissionUI and a prompt. The
 * getter sets _PlayerData before the loop that calls WorkRewardStatus, which reads that field.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdDataList
{
    /// <summary>
    /// Replaced with a new list on every read of HasReadData. It holds only rows classified
    /// NotAPP_And_NotReward, HaveApp_And_NotReward or HasCoinWork.
    /// </summary>
    public List<TableWorkAd> _TableWorkAd;

    /// <summary>
    /// The results of WorkRewardStatus. The switch in HasReadData decides, for each value, whether
    /// a row is listed, paid out or ignored.
    /// </summary>
    enum status
    {
        nono,
        NotAPP_And_NotReward,
        HaveApp_And_NotReward,
        HaveApp_And_HaveReward,
        HasSgin,
        HasCoinWork,
        HasSgin_End,
        HaveApp_And_NotSign,


        HasCoinWork_IOS,
        HasSgin_Coin_End_IOS,
        NotAPP_And_NotReward_IOS,
        HasSgin_End_IOS,
        HaveApp_And_NotReward_IOS,

    }

    ///工作
    ///任務數值
    PlayerData _PlayerData;
    TableWorkAd ADdata;
    /// <summary>
    /// Overwritten on each ShowMessage call. Their values are used only to build that call's
    /// message.
    /// </summary>
    string RewardStr1;
    string RewardStr2;

    /// <summary>
    /// 是否有資料載入
    /// </summary>
    public bool HasReadData
    {
        get
        {
    	    //(0)未達成條件 (1)未安裝_未回報
    	    //(1)以安裝_未回報 (3)開啟確認本機有開啟_未領取
    	    //(3)領取過_已經回報 (4)任務已完成
    	    //(5)任務等待完成
            _PlayerData = PlayerControl.CurrentControl.PlayerData;
            List<TableWorkAd> iDataList = TableData.GetTable<TableWorkAd>().List;
            // A fresh list on each read, so repeated reads do not add the same rows twice.
            _TableWorkAd = new List<TableWorkAd>();

            foreach (var iData in iDataList)
            {
                // A value with no case here, such as any _IOS value, does nothing to the row.
                switch (WorkRewardStatus(iData))
                {
                    case status.nono:
                        break;
                    case status.NotAPP_And_NotReward:
                        _TableWorkAd.Add(iData); //<---(1)未安裝_未回報
                        break;
                    case status.HaveApp_And_NotReward:
                        _TableWorkAd.Add(iData);//<---(1)以安裝_未回報
                        break;
                    case status.HaveApp_And_HaveReward:
                        break;
                    case status.HasSgin:
                        break;
                    case status.HasCoinWork:
                        _TableWorkAd.Add(iData);//<---(4)任務已完成
                        break;
                    case status.HasSgin_End:
                        break;
                    case status.HaveApp_And_NotSign:
                        // The reward index comes from the row ID. For example, ID 5 gives (byte)(5
                        // - 2 + 10) = 13.
                        PlayerControl.CurrentControl.WorkReward_Diamond((byte)(iData.ID - 2 + 10));
                        break;
                }
            }

            // An empty table, or a table where no row qualifies, gives false.
            if (_TableWorkAd.Count <= 0)
            {
                return false;
            }

            return true;
        }
    }

    public void IsOpenMission()
    {
        // Reading the property runs the whole classification again, including its PlayerPrefs
        // writes.
        if (HasReadData)
        {
            UIStation.Class<MissionUI>().Show();
        }
        else
        {
            PromptDialog.Instance.ShowMessageAsk_Windows(CStr.NotWork, CStr.NotWorkMessage, CStr.DefineBtn);
        }
    }

    /// <summary>
    /// 任務狀態輔助判斷
    /// </summary>
    /// <param name="ADdata"></param>
    /// <returns></returns>
    private status WorkRewardStatus(TableWorkAd ADdata)
    {
        // For example, ID 7 gives the key "Mission_7". GetInt returns 0 for a key that was never
        // saved, so a new mission starts at 0.
        string iMission_ID = string.Format("Mission_{0}", ADdata.ID);
        int Status = PlayerPrefs.GetInt(iMission_ID);

        // Rows with any other ADID get nono and are never listed.
        if (ADdata.ADID == 2) //android
        {
            // The checks run top to bottom. The first one that matches saves a new mission value
            // and returns, so their order decides the result.
            if (!ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                // App not installed, WorkKind 2 and not signed: saves 1, and the row is listed.
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    
                    PlayerPrefs.SetInt(iMission_ID, 1);
                    return status.NotAPP_And_NotReward;//(0)未達成條件
                }
            }

            if (ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    // Once the app is installed, a saved 1 or 2 becomes 2. Trace: read 1 saves 1
                    // while the app is missing; after install, the next read saves 2 and the row
                    // is still listed.
                    if (Status == 1 || Status == 2)
                    {
                        PlayerPrefs.SetInt(iMission_ID, 2);
                        return status.HaveApp_And_NotReward;//(1)以安裝_未回報
                    }
                }
            }

            if (ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && _PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    // Installed and now signed with a saved 2: the reward message is shown and 3
                    // is saved, so later reads do not show it again.
                    if (Status == 2)
                    {
                        if(Status == 2)
                        ShowMessage(ADdata);
                        PlayerPrefs.SetInt(iMission_ID, 3);
                        return status.HaveApp_And_HaveReward;//(3)開啟確認本機有開啟_未領取
                    }
                }
            }

            // Signed with nothing saved yet: moves straight to 3 and shows no message.
            if (_PlayerData.StaticSign.HasSign(ADdata.SignID))
            {
                if (Status == 0)
                {
                    PlayerPrefs.SetInt(iMission_ID, 3);
                    return status.HasSgin;//(3)領取過_已經回報
                }
            }

            // WorkKind 1 when not signed, or when signed and the sign count for key 100 is above
            // zero: saves 1, and the row is listed as coin work.
            if ((ADdata.WorkKind == 1 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID))
                || (ADdata.WorkKind == 1 && ADdata.ADID == 2 && _PlayerData.StaticSignCount.GetCount(100) > 0
                    && _PlayerData.StaticSignCount.GetCount(100) > 0 && _PlayerData.StaticSign.HasSign(ADdata.SignID)))
            {
                PlayerPrefs.SetInt(iMission_ID, 1);
                return status.HasCoinWork;//(5)任務等待完成
            }

            // Once a row reaches here, it saves 4. The reward message appears only for WorkKind 1
            // with a saved 1, which is the first read after the coin work is signed.
            if ((_PlayerData.StaticSign.HasSign(ADdata.SignID) && Status == 3) ||
                (ADdata.WorkKind == 1 && ADdata.ADID == 2 && _PlayerData.StaticSignCount.GetCount(100) > 0 &&
                    _PlayerData.StaticSignCount.GetCount(100) <= 0 && _PlayerData.StaticSign.HasSign(ADdata.SignID)) ||
                (ADdata.WorkKind == 1 && ADdata.ADID == 2 && _PlayerData.StaticSign.HasSign(ADdata.SignID)))
            {
                if (ADdata.WorkKind == 1 && Status == 1)
                {
                    if (Status == 1)
                    ShowMessage(ADdata);
                }
				PlayerPrefs.SetInt(iMission_ID, 4);
                return status.HasSgin_End;//(5)任務等待完成
            }

            if (ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                // Installed, unsigned and a saved 0 (the 1 and 2 cases were taken above): saves 3,
                // and the getter grants a diamond reward instead of listing the row.
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID) && Status <= 0)
                {
                    PlayerPrefs.SetInt(iMission_ID, 3);
                    return status.HaveApp_And_NotSign; //(5)任務等待完成
                }
            }

            if (!ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    PlayerPrefs.SetInt(iMission_ID, 1);
                    return status.NotAPP_And_NotReward;//(0)未達成條件
                }
            }

            if (ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && !_PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    if (Status == 1 || Status == 2)
                    {
                        PlayerPrefs.SetInt(iMission_ID, 2);
                        return status.HaveApp_And_NotReward;//(1)以安裝_未回報
                    }
                }
            }

            if (ChamberTicketUI.CheckApkInstalled(ADdata.Pwd))
            {
                if (ADdata.WorkKind == 2 && ADdata.ADID == 2 && _PlayerData.StaticSign.HasSign(ADdata.SignID))
                {
                    if (Status == 2)
                    {
                        if (Status == 2)
                        ShowMessage(ADdata);

                        PlayerPrefs.SetInt(iMission_ID, 3);
                        return status.HaveApp_And_HaveReward;//(3)開啟確認本機有開啟_未領取
                    }
                }
            }

            if (_PlayerData.StaticSign.HasSign(ADdata.SignID))
            {
                if (Status == 0)
                {
                    PlayerPrefs.SetInt(iMission_ID, 3);
                    return status.HasSgin;//(3)領取過_已經回報
                }
            }
            
            // ADID-2 rows that match none of the checks are ignored.
            return status.nono;
    	}
        else
        {
            return status.nono;
        }
    }


    /// <summary>
    /// 顯示奖励訊息
    /// </summary>
    /// <param name="data"></param>
    void ShowMessage(TableWorkAd data)
    {
        // Without an open MissionUI no text is shown, but the caller still saves the new mission
        // value, so that message is not offered again.
        if (UIStation.Exist<MissionUI>())
        {
            RewardStr1 = string.Empty;
            RewardStr2 = string.Empty;

            // A reward kind of 1 fills the first part with format 0, and a kind of 2 fills the
            // second part with format 1. RewardContent1 is checked before RewardContent2. For
            // example, Content1 = 2 and Content2 = 1 take RewardStr1 from RewardNum2 and
            // RewardStr2 from RewardNum1.
            if (data.RewardContent1 == 1)
            {
                RewardStr1 = string.Format(CStr.WorkRewardMessage[0], data.RewardNum1);
            }
            else if (data.RewardContent2 == 1)
            {
                RewardStr1 = string.Format(CStr.WorkRewardMessage[0], data.RewardNum2);
            }

            if (data.RewardContent1 == 2)
            {
                RewardStr2 = string.Format(CStr.WorkRewardMessage[1], data.RewardNum1);
            }
            else if (data.RewardContent2 == 2)
            {
                RewardStr2 = string.Format(CStr.WorkRewardMessage[1], data.RewardNum2);
            }

            // Heading line first, then both parts. A part with no matching reward kind stays
            // empty.
            string message = string.Format("{0}\n{1}{2}", CStr.WorkRewardMessage[3], RewardStr1, RewardStr2);

            UIStation.Class<MessageUI>().MessageShow(message, eMessageUIType.Move);
        }
    }

}
