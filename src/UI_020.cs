///=====================================================
/// - FileName      : UI_020.cs
/// - Description   : 龍語信箱
///	- Create Date	: 2016/11/30
///=====================================================
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_020 : UIControl
{
    /// <summary>
    /// Number of sample entries InitMailData builds; the scroll view itself is sized from the
    /// player's mail list.
    /// </summary>
    public const int MAX_MAIL_NUM = 100;
    public const byte RESET_DRAG_Y = 118;
    public const int MAIL_ROW_NUM = 1;
    public const int MAIL_TOTAL_NUM = 7;
    public const int MAIL_GAP_Y = 125;

    public Transform m_RootTrans;
    public Transform m_ErrMsgTrans;
    public Transform m_DragParentTrans;
    public Transform m_MailBakTrans;
    public UIScrollViewEx m_ScrollEXScript;
    public UILabel m_ErrMsgLabel;

    public List<MailItem> m_MailItemList;

    /// <summary>
    /// Stays false while the scroll view's Init runs, so SetMailData ignores any callback made
    /// before each pooled MailItem has had Init called.
    /// </summary>
    public bool m_IsScrollViewInit;

    /// <summary>
    /// 測試信件資料
    /// </summary>
    public List<MailData> m_TestMailDataList;

    public UI_020()
    {
    }

    /// <summary>
    /// Finds the panel's children by path, wires the accept-all, back and message-mask buttons,
    /// then builds a pooled scroll view whose data count is the length of the player's mail list.
    /// </summary>
    protected override void Create()
    {
        m_RootTrans = this.FindChild("UI_020(Clone)");
        m_ErrMsgTrans = m_RootTrans.FindChild("G02");
        UIEventListener.Get(m_RootTrans.FindChild("B01").gameObject).onClick = AcceptAllBtnEvent;
        UIEventListener.Get(m_RootTrans.FindChild("B03").gameObject).onClick = BackBtnEvent;
        UIEventListener.Get(m_ErrMsgTrans.FindChild("MaskScreen").gameObject).onClick = ErrMsgBGClickEvent;

        m_DragParentTrans = m_RootTrans.FindChild("DragUI/G01");
        m_MailBakTrans = m_RootTrans.FindChild("DragUI/Ga");

        m_ErrMsgLabel = m_ErrMsgTrans.FindChild("L01").GetComponent<UILabel>();

        m_IsScrollViewInit = false;

        m_ScrollEXScript = m_DragParentTrans.AddComponent<UIScrollViewEx>();
        m_MailItemList = new List<MailItem>();

        // Init is given m_MailBakTrans as the item template, the list to fill by ref, and
        // SetMailData as the callback that binds a data index to a pooled item.
        m_ScrollEXScript.Init(MAIL_ROW_NUM, MAIL_TOTAL_NUM, new Vector2(0, MAIL_GAP_Y), m_MailBakTrans.transform.localPosition, PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count, m_MailBakTrans, SetMailData, ref m_MailItemList, UIScrollViewEx.eScrollType.Forward);

        for (int i = 0; i < m_MailItemList.Count; i++)
        {
            m_MailItemList[i].Init();
        }
        m_IsScrollViewInit = true;
        // The count is reset only after the flag is set, so any binding this triggers reaches the
        // body of SetMailData.
        m_ScrollEXScript.ReSetDataCount(PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count);
    }

    /// <summary>
    /// Binds mail iDataIndex to pooled item iObjIndex; indices past the end of the mail list hide
    /// the item, so with 3 mails and 7 items, data indices 3 to 6 are hidden.
    /// </summary>
    public void SetMailData(int iDataIndex, int iObjIndex)
    {
        if (m_IsScrollViewInit == false)
        {
            return;
        }

        if (iDataIndex < PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count)
        {
            m_MailItemList[iObjIndex].SetData(PlayerControl.CurrentControl.PlayerData.m_MailDataList[iDataIndex]);
            m_MailItemList[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
            m_MailItemList[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds MAX_MAIL_NUM sample entries with IDs 0 to 99 and type IDs cycling 1, 2, 3, so i = 4
    /// gives (4 % 3) + 1 = 2; all share one fixed time.
    /// </summary>
    public void InitMailData()
    {
        m_TestMailDataList = new List<MailData>();

        for (int i = 0; i < MAX_MAIL_NUM; i++)
        {
            MailData data = new MailData();
            data.m_MailID = (ushort)i;
            data.m_MailTypeID = (ushort)((i % 3) + 1);
            data.m_Time = new DateTime(2015, 4, 1);
            m_TestMailDataList.Add(data);
        }
    }

    /// <summary>
    /// B01按鈕點擊全部接收事件
    /// </summary>
    /// <param name="iObj"></param>
    public void AcceptAllBtnEvent(GameObject iObj)
    {
        //為了檢查MailID的正確性，無法使用AcceptAll的方式
        if (PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count == 0)
        {
            // With an empty list nothing is sent, the accept-all flag stays unset and no message
            // is shown.
            return;
        }
        // While this flag is true, ErrMsgBGClickEvent ignores mask clicks, so the progress message
        // cannot be dismissed.
        UIStation.Class<MailBoxUI>().m_IsAcceptAllMail = true;
        // Only the first mail is sent here.
        UIStation.Class<MailBoxUI>().m_NowSelectMailID = PlayerControl.CurrentControl.PlayerData.m_MailDataList[0].m_MailID;
        PlayerControl.CurrentControl.Send_DragonAcceptMail(PlayerControl.CurrentControl.PlayerData.m_MailDataList[0].m_MailID);//傳送伺服器
        ShowErrorMsg("收取信件中，請稍候");
    }

    /// <summary>
    /// Closes the mail box and returns to the player info panel.
    /// </summary>
    public void BackBtnEvent(GameObject iObj)
    {
        UIStation.Class<MailBoxUI>().Hide();
        UIStation.Class<PlayerInfoUI>().Show();
    }

    /// <summary>
    /// The overlay stays up until a mask click arrives outside an accept-all request.
    /// </summary>
    public void ShowErrorMsg(string iErrMsg)
    {
        m_ErrMsgLabel.text = iErrMsg;
        m_ErrMsgTrans.gameObject.SetActive(true);
    }

    public void ErrMsgBGClickEvent(GameObject iObj)
    {
        //請求全部接收時不隱藏提示框，等到全部接收完畢後才會隱藏
        if (UIStation.Class<MailBoxUI>().m_IsAcceptAllMail == false)
        {
            m_ErrMsgTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the scroll view against the current length of the player's mail list.
    /// </summary>
    public void DragReInit()
    {
        m_ScrollEXScript.RsInit(PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count);
    }

}
