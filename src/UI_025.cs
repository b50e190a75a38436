/*
 * Shows the ranking screen. An FB tab and a total tab are on top, and the total tab has a banner
 * of three sub-tabs: answer, level and coin. Each tab handler marks its buttons, stores
 * m_NowRankType, and calls ResetRankData. That method points m_NowShowRankDataList at the matching
 * PlayerData list, sets the info text, relays the pooled scroll view with the list's count, and
 * fills the player's own rank row. OnSetData then paints pooled RankItems from the chosen list.
 * Opening the total tab for the first time sends the three ranking requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_025 : UIControl
{
    private const int GAP_X = 0;
    private const int GAP_Y = 155;   //行距與间距
    private const int ROW_NUM = 1;      //區塊行數
    /// <summary>
    /// Number of pooled rank items the scroll view creates. Entries beyond this count are shown by
    /// recycling them.
    /// </summary>
    private const int TOTAL_NUM = 7;    //顯示行數

    private Transform m_RootTrans;

    private Transform m_BannerTrans;
    private Transform m_MyInfoTrans;

    private UIButton m_CancelBtn;
    private UIButton m_InviteFriendBtn;
    private UIButton m_FBRankingBtn;
    private UIButton m_TotalRankingBtn;
    private UIButton m_AnswerBtn;
    private UIButton m_LevelBtn;
    private UIButton m_CoinBtn;

    private UILabel m_InfoLabel;

    private UIScrollViewEx m_ScrollEXScript;
    private Transform m_RankBakTrans;

    private bool m_IsScrollViewInit = false;       //判斷UI生成後，排行榜是否初始化。
    private List<RankItem> m_RankItemList;

    /// <summary>
    /// Refers to one of the PlayerData ranking lists rather than a copy, so entries added to that
    /// list appear on the next RsInit.
    /// </summary>
    private List<RankingInfo> m_NowShowRankDataList;

    /// <summary>
    /// Selects the list, the info text and which fields a RankItem shows.
    /// </summary>
    public eRankType m_NowRankType;

    /// <summary>
    /// Separate row for the player's own rank. It is initialized with true, while pooled list items
    /// use false.
    /// </summary>
    private RankItem m_MyRankInfo;

    private bool m_IsSendRankAction;  //用來判斷排行榜間換按下王冠，是否重新送排行榜要求。
    protected override void Create()
    {
        m_IsSendRankAction = false;

        m_NowShowRankDataList = new List<RankingInfo>();

        m_RootTrans = this.FindChild("UI_025(Clone)");

        m_RankBakTrans = m_RootTrans.FindChild("Drag/Bak");

        m_BannerTrans = m_RootTrans.FindChild("Banner");

        m_CancelBtn = m_RootTrans.gameObject.RegisterBtn("Btn_Cancel", OnCancelEvent);
        m_InviteFriendBtn = m_RootTrans.gameObject.RegisterBtn("Btn_InviteFriend", OnInviteFriendEvent);
        m_FBRankingBtn = m_RootTrans.gameObject.RegisterBtn("Btn_FBRank", OnFBRankEvent);
        m_TotalRankingBtn = m_RootTrans.gameObject.RegisterBtn("Btn_TotalRank", OnTotalRankEvent);
        m_AnswerBtn = m_RootTrans.gameObject.RegisterBtn("Banner/Btn_Answer", OnAnswerEvent);
        m_LevelBtn = m_RootTrans.gameObject.RegisterBtn("Banner/Btn_Level", OnLevelEvent);
        m_CoinBtn = m_RootTrans.gameObject.RegisterBtn("Banner/Btn_Coin", OnCoinEvent);

        m_InfoLabel = m_RootTrans.FindChild("Label").GetComponent<UILabel>();

        m_MyRankInfo = m_RootTrans.FindChild("PlayerRank").GetComponent<RankItem>();
        m_MyRankInfo.Init(true);

        m_IsScrollViewInit = false;
        m_RankItemList = new List<RankItem>();

        m_ScrollEXScript = m_RootTrans.FindChild("Drag/ScrollView").AddComponent<UIScrollViewEx>();
        // Starts with a data count of 0. The real count is supplied later by RsInit in
        // ResetRankData.
        m_ScrollEXScript.InitGetComponent(
            ROW_NUM, TOTAL_NUM,
            new Vector2(GAP_X, GAP_Y),//spacing
            m_RankBakTrans.transform.localPosition,
            0,
            m_RankBakTrans,
            OnSetData,
            ref m_RankItemList);

        for (int i = 0; i < m_RankItemList.Count; ++i)
        {
            m_RankItemList[i].Init(false);
        }

        // Painting is enabled only after every pooled item is initialized. OnFBRankEvent(null)
        // then opens the FB tab and relays the view.
        m_IsScrollViewInit = true;

        //新增一個初始化，每次開啟排行榜都顯示FB排行
        OnFBRankEvent(null);
    }
    /// <summary>
    /// Overwrites the player's own rank info and appends 100 entries to each of the four ranking
    /// lists. Because it appends, a second call doubles them. Values grow with the rank. For
    /// example, entry i = 99 gets rank 100, level 1100 and 11,111,100 coins, all within their
    /// types' ranges.
    /// </summary>
    public void InitTestData()       //宣告測試用的資料
    {
        RankingInfo tempData = new RankingInfo();
        tempData.mName = "My";
        tempData.mFBID = 100000000.ToString();
        tempData.mRankNo = 1;
        tempData.mSpendTime = 1111;
        tempData.mWinRate = 11111;
        tempData.mAnswer = 1234;
        tempData.mLevel = 11;
        tempData.mCoinNum = 111111;
        tempData.mMyAnswerRankNo = 1;
        tempData.mMyCoinRankNo = 1;
        tempData.mMyFBRankNo = 1;
        tempData.mMyLevelRankNo = 1;

        PlayerControl.CurrentControl.PlayerData.m_MyRankInfo = tempData;

        for (int i = 0; i < 100; i++ )
        {
            RankingInfo tempFBInfo = new RankingInfo();
            tempFBInfo.mName = "FB" + i.ToString();//Nickname
            tempFBInfo.mFBID = (100000000 + i).ToString();
            tempFBInfo.mRankNo = (byte)(i+1);
            tempFBInfo.mSpendTime = (uint)(1111 * (i + 1));
            tempFBInfo.mWinRate = (uint)(11111 * (i + 1));
            tempFBInfo.mAnswer = (uint)(1234 * (i + 1));
            tempFBInfo.mLevel = (ushort)(11 * (i + 1));
            tempFBInfo.mCoinNum = (UInt32)(111111 * (i + 1));

            PlayerControl.CurrentControl.PlayerData.m_FBRanking.Add(tempFBInfo);
        }

        for (int i = 0; i < 100; i++)
        {
            RankingInfo tempFBInfo = new RankingInfo();
            tempFBInfo.mName = "Answer" + i.ToString();//Nickname
            tempFBInfo.mFBID = (100000000 + i).ToString();
            tempFBInfo.mRankNo = (byte)(i+1);
            tempFBInfo.mSpendTime = (uint)(1111 * (i + 1));
            tempFBInfo.mWinRate = (uint)(11111 * (i + 1));
            tempFBInfo.mAnswer = (uint)(1234 * (i + 1));
            tempFBInfo.mLevel = (ushort)(11 * (i + 1));
            tempFBInfo.mCoinNum = (UInt32)(111111 * (i + 1));

            PlayerControl.CurrentControl.PlayerData.m_AnswerRanking.Add(tempFBInfo);
        }

        for (int i = 0; i < 100; i++)
        {
            RankingInfo tempFBInfo = new RankingInfo();
            tempFBInfo.mName = "Level"+ i.ToString();//Nickname
            tempFBInfo.mFBID = (100000000 + i).ToString();
            tempFBInfo.mRankNo = (byte)(i+1);
            tempFBInfo.mSpendTime = (uint)(1111 * (i + 1));
            tempFBInfo.mWinRate = (uint)(11111 * (i + 1));
            tempFBInfo.mAnswer = (uint)(1234 * (i + 1));
            tempFBInfo.mLevel = (ushort)(11 * (i + 1));
            tempFBInfo.mCoinNum = (UInt32)(111111 * (i + 1));
            PlayerControl.CurrentControl.PlayerData.m_LevelRanking.Add(tempFBInfo);
        }

        for(int i = 0; i < 100; i++)
        {
            RankingInfo tempFBInfo = new RankingInfo();
            tempFBInfo.mName = "Coin" + i.ToString();//Nickname
            tempFBInfo.mFBID = (100000000 + i).ToString();
            tempFBInfo.mRankNo = (byte)(i+1);
            tempFBInfo.mSpendTime = (uint)(1111 * (i + 1));
            tempFBInfo.mWinRate = (uint)(11111 * (i + 1));
            tempFBInfo.mAnswer = (uint)(1234 * (i + 1));
            tempFBInfo.mLevel = (ushort)(11 * (i + 1));
            tempFBInfo.mCoinNum = (UInt32)(111111 * (i + 1));
            PlayerControl.CurrentControl.PlayerData.m_CoinRanking.Add(tempFBInfo);
        }
    }

    public void SetMyRankInfo()
    {
        RankingInfo tempItem = PlayerControl.CurrentControl.PlayerData.m_MyRankInfo;
        m_MyRankInfo.SetData(tempItem, m_NowRankType);
    }

    /// <summary>
    /// Picks the list and info text for m_NowRankType. A type without a case leaves the previous
    /// list in place and empties the label.
    /// </summary>
    public void SetNowRankTypeList()
    {
        string InfoStr = string.Empty;

        switch (m_NowRankType)
        {
            case eRankType.Answer:
                m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.m_AnswerRanking;
                InfoStr = "每周答題排行榜每周清除一次，每10分鐘更新";
                break;
            case eRankType.Coin:
                m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.m_CoinRanking;
                InfoStr = "金幣排行榜每天24：00更新";
                break;
            case eRankType.FB:
                m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.m_FBRanking;
                InfoStr = "每周FB好友排名，每10分鐘更新";
                break;
            case eRankType.Level:
                m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.m_LevelRanking;
                InfoStr = "等級排行榜每天24：00更新";
                break;
        }

        m_InfoLabel.text = InfoStr;
    }

    /// <summary>
    /// The list must be chosen before RsInit so that the count and later OnSetData calls use the
    /// same list. The own-rank row is refreshed last for the same type.
    /// </summary>
    public void ResetRankData()
    {
        SetNowRankTypeList();

        m_ScrollEXScript.RsInit(m_NowShowRankDataList.Count);

         SetMyRankInfo();
    }

    /// <summary>
    /// Resets all five tab buttons to the BTN01_N sprite. Each tab handler then sets BTN01_D on the
    /// buttons for the tab it selects.
    /// </summary>
    public void SetAllBtnEnable()
    {
        this.m_FBRankingBtn.normalSprite        = "BTN01_N";
        this.m_TotalRankingBtn.normalSprite     = "BTN01_N";
        this.m_AnswerBtn.normalSprite           = "BTN01_N";
        this.m_LevelBtn.normalSprite            = "BTN01_N";
        this.m_CoinBtn.normalSprite             = "BTN01_N";
    }

    /// <summary>
    /// Maps list entry iDataIndex onto pooled item iObjIndex. Entries past the list end hide the
    /// item, so a list shorter than seven leaves empty slots hidden.
    /// </summary>
    public void OnSetData(int iDataIndex, int iObjIndex)
    {
        if (m_IsScrollViewInit == false)
        {
            return;
        }

        if (iDataIndex < m_NowShowRankDataList.Count)
        {
            m_RankItemList[iObjIndex].SetData(m_NowShowRankDataList[iDataIndex], m_NowRankType);
            m_RankItemList[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
            m_RankItemList[iObjIndex].gameObject.SetActive(false);
        }
    }

    public void OnCancelEvent(GameObject iObj)
    {
        UIStation.Class<RankingUI>().Hide();
        UIStation.Class<MainMenuUI>().Show();
    }

    public void OnInviteFriendEvent(GameObject iObj)
    {
        FBController.Instance.InviteFriend();
    }

    /// <summary>
    /// Pressing the tab already shown does nothing. Otherwise the FB list has no sub-tabs, so the
    /// banner is hidden.
    /// </summary>
    public void OnFBRankEvent(GameObject iObj)
    {
        if (m_NowRankType == eRankType.FB)
        {
            return;
        }

        this.m_BannerTrans.gameObject.SetActive(false);

        SetAllBtnEnable();
        this.m_FBRankingBtn.normalSprite = "BTN01_D";
        m_NowRankType = eRankType.FB;

        ResetRankData();
    }

    /// <summary>
    /// The three ranking requests go out only on the first press, since m_IsSendRankAction is set
    /// here and never cleared in this class. The total tab opens on its answer sub-tab, which is
    /// why both buttons are marked. Pressing it while answer is shown does nothing, but from level
    /// or coin it switches back to answer.
    /// </summary>
    public void OnTotalRankEvent(GameObject iObj)
    {
        if (m_NowRankType == eRankType.Answer)
        {
            return;
        }

        if (!m_IsSendRankAction)
        {
            m_IsSendRankAction = true;
            PlayerControl.CurrentControl.Send_FenvoTec_AnswerRanking();
            PlayerControl.CurrentControl.Send_FenvoTec_LevelRanking();
            PlayerControl.CurrentControl.Send_FenvoTec_CoinRanking();
        }

        this.m_BannerTrans.gameObject.SetActive(true);

        SetAllBtnEnable();
        this.m_TotalRankingBtn.normalSprite = "BTN01_D";
        this.m_AnswerBtn.normalSprite = "BTN01_D";
        m_NowRankType = eRankType.Answer;

        ResetRankData();
    }

    /// <summary>
    /// Sub-tab handlers keep the total button marked and leave the banner as it is. Each returns
    /// early when its type is already shown.
    /// </summary>
    public void OnAnswerEvent(GameObject iObj)
    {
        if (m_NowRankType == eRankType.Answer)
        {
            return;
        }

        SetAllBtnEnable();
        this.m_TotalRankingBtn.normalSprite = "BTN01_D";
        this.m_AnswerBtn.normalSprite = "BTN01_D";
        m_NowRankType = eRankType.Answer;

        ResetRankData();
    }

    public void OnLevelEvent(GameObject iObj)
    {
        if (m_NowRankType == eRankType.Level)
        {
            return;
        }

        SetAllBtnEnable();
        this.m_TotalRankingBtn.normalSprite = "BTN01_D";
        this.m_LevelBtn.normalSprite = "BTN01_D";
        m_NowRankType = eRankType.Level;

        ResetRankData();
    }

    public void OnCoinEvent(GameObject iObj)
    {
        if (m_NowRankType == eRankType.Coin)
        {
            return;
        }

        SetAllBtnEnable();
        this.m_TotalRankingBtn.normalSprite = "BTN01_D";
        this.m_CoinBtn.normalSprite = "BTN01_D";
        m_NowRankType = eRankType.Coin;

        ResetRankData();
    }
}
