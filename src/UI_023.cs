/*
 * Builds a title selection screen: it lists each row of the R_TitleName table with an obtained
 * flag worked out from player counters or state signs, orders that list, and feeds it to a pooled
 * UIScrollViewEx. Three steps build the order and must run in sequence: CheckTitleNameState fills
 * the flags, SortTitleNameList puts obtained titles first, and SetNowTitleName2First moves the
 * player's current title to index 0. OnSetData paints pooled items from the list. The click
 * handlers store the pick in m_NowSelectTitleID, show its content text and enable or disable the
 * change button. UpdateChangeTitleResult reorders the list and refreshes the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_023 : UIControl
{
    public const int USE_EFFECT_CODE = 1;
    private GameObject m_UIObj;
    private UIButton m_Btn_Back;
    private UIButton m_Btn_Change;
    private UILabel m_Label_Info;
    private UILabel m_ChangeBtnLabel;
    private UIScrollViewEx m_ScrollEXScript;
    private UIScrollBar m_ScrollBar;
    private Transform m_DragParentTrans;
    private Transform m_ItemBak;
    /// <summary>
    /// Pooled item scripts filled by the scroll view. Their count is set by the scroll view init,
    /// not by the number of titles.
    /// </summary>
    private List<TitleNameItem> m_ItemScriptList;
    /// <summary>
    /// Stays false while the scroll view is being built, so OnSetData ignores calls that arrive
    /// before the items are initialized.
    /// </summary>
    private bool m_IsScrollViewInit = false;

    /// <summary>
    /// Display order of titles. It is rebuilt by the three ordering steps, and OnSetData indexes it
    /// by data index.
    /// </summary>
    private List<ShowTitleNameData> m_SortTitleIDList;

    /// <summary>
    /// Title shown as selected. OnSetData colours frames by it, and the change button sends it.
    /// </summary>
    private ushort m_NowSelectTitleID = 0;

    /// <summary>
    /// UI上建構完成
    /// </summary>
    protected override void Create()
    {
        m_UIObj = this.transform.FindChild("UI_023(Clone)").gameObject;

        m_Btn_Back = m_UIObj.RegisterBtn("B00", OnBtnClick);
        m_Btn_Change = m_UIObj.RegisterBtn("B01", OnBtnClick);
        m_Label_Info = m_UIObj.FindChild("L01").GetComponent<UILabel>();
        m_ChangeBtnLabel = m_Btn_Change.FindChild("Label").GetComponent<UILabel>();

        m_ScrollBar = m_UIObj.FindChild("Drag/Scroll Bar").GetComponent<UIScrollBar>();

        // The list must exist before the ordering steps, and its final count must be known before
        // the scroll view is created with it.
        m_SortTitleIDList = new List<ShowTitleNameData>();
        CheckTitleNameState();
        SortTitleNameList();
        SetNowTitleName2First();

        m_ItemBak = m_UIObj.FindChild("Drag/B01");
        m_DragParentTrans = m_UIObj.FindChild("Drag/G02");

        m_ScrollEXScript = m_DragParentTrans.AddComponent<UIScrollViewEx>();

        m_IsScrollViewInit = false;

        m_ItemScriptList = new List<TitleNameItem>();

        // One row with seven pooled items spaced 100 units apart, using m_ItemBak as the template
        // and its position as the start. OnSetData fills items and OnItemClickEvent handles item
        // clicks.
        m_ScrollEXScript.InitGetComponentAddEvent(
                                   1, 7,
                                   new Vector2(0, 100),
                                   m_ItemBak.transform.localPosition,
                                   m_SortTitleIDList.Count,
                                   m_ItemBak,
                                   OnSetData,
                                   ref m_ItemScriptList,
                                   OnItemClickEvent);

        for (int i = 0; i < m_ItemScriptList.Count; ++i)
        {
            m_ItemScriptList[i].Init();

            // A click on an item's Black child goes to OnBlackCoverClick instead of
            // OnItemClickEvent, so that title can be viewed but not applied.
            UIEventListener Listener = UIEventListener.Get(m_ItemScriptList[i].FindChild("Black").gameObject);
            Listener.onClick = OnBlackCoverClick;
        }

        // Only now can OnSetData paint items. RsInit then lays out the real count with painting
        // enabled.
        m_IsScrollViewInit = true;
        m_ScrollEXScript.RsInit(m_SortTitleIDList.Count);

        // Selects pooled item 0, which shows the entry at the top of the list after layout. That
        // entry is the current title moved there by SetNowTitleName2First.
        SelectFirstTitle();
    }
    /// <summary>
    /// Called by the scroll view to map a list entry (iDataIndex) onto a pooled item (iObjIndex).
    /// An index past the end of the list hides the item. For example, with 5 titles and 7 items,
    /// items for data 5 and 6 are deactivated.
    /// </summary>
    public void OnSetData(int iDataIndex, int iObjIndex)
    {
        if (m_IsScrollViewInit == false)
        {
            return;
        }

        if (iDataIndex < m_SortTitleIDList.Count)
        {
            R_TitleName titleData= TableData.GetData<R_TitleName>(m_SortTitleIDList[iDataIndex].m_TitleNameID);

            m_ItemScriptList[iObjIndex].SetData(m_SortTitleIDList[iDataIndex]);
            // The frame colour is decided here from m_NowSelectTitleID, so a recycled item keeps
            // the right highlight after scrolling.
            if (m_SortTitleIDList[iDataIndex].m_TitleNameID == m_NowSelectTitleID)
            {
                m_ItemScriptList[iObjIndex].SetFrameColor(Color.white);
            }
            else
            {
                m_ItemScriptList[iObjIndex].SetFrameColor(Color.gray);
            }
            m_ItemScriptList[iObjIndex].GetComponent<UIButton>().normalSprite = titleData.PicName;
            m_ItemScriptList[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
            m_ItemScriptList[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Selecting an obtained title shows its content text and enables the change button. All pooled
    /// frames are reset to gray before the clicked one turns white, so only one item stays
    /// highlighted.
    /// </summary>
    public void OnItemClickEvent(GameObject iObj)
    {
       TitleNameItem thisItem = iObj.GetComponent<TitleNameItem>();

        ushort thisTitleID = thisItem.m_RecordID;
        R_TitleName thisTitleData = TableData.GetData<R_TitleName>(thisTitleID);

        m_NowSelectTitleID = thisTitleID;
        SetTitleContentText(thisTitleData.Content);
        SetChangeButtonText("更換");
        m_Btn_Change.isEnabled = true;

        for (int i = 0; i < m_ItemScriptList.Count; ++i)
        {
            m_ItemScriptList[i].SetFrameColor(Color.gray);
        }

        thisItem.SetFrameColor(Color.white);

    }

    /// <summary>
    /// The Black object is a child of the item, so the TitleNameItem is read from its parent.
    /// Frames are not recoloured here, and the change button is disabled.
    /// </summary>
    public void OnBlackCoverClick(GameObject iObj)
    {
        ushort thisTitleID = iObj.transform.parent.GetComponent<TitleNameItem>().m_RecordID;
        R_TitleName thisTitleData = TableData.GetData<R_TitleName>(thisTitleID);

        m_NowSelectTitleID = thisTitleID;
        SetTitleContentText(thisTitleData.Content);
        SetChangeButtonText("尚未獲得");
        m_Btn_Change.isEnabled = false;
    }

    private void SetTitleContentText(string iStr)
    {
        m_Label_Info.text = iStr;
    }

    private void SetChangeButtonText(string iStr)
    {
        m_ChangeBtnLabel.text = iStr;
    }

    public void SetScrollBarSize()
    {
        // One table entry per bar unit. For example, 20 titles give a bar size of 0.05.
        m_ScrollBar.barSize = 1.0f / TableData.GetList<R_TitleName>().Count;
    }
    /// <summary>
    /// Buttons are told apart by object name. B00 swaps this UI for the player info UI. B01 sends a
    /// change request only when the pick differs from the title in use, and otherwise shows a
    /// message.
    /// </summary>
    private void OnBtnClick(GameObject iObj)
    {
        Debug.Log(iObj.name);

        switch (iObj.name)
        {
            case "B00":
                UIStation.Class<TitleNameUI>().Hide();
                UIStation.Class<PlayerInfoUI>().Show();
                break;
            case "B01":
                if (m_NowSelectTitleID != PlayerControl.CurrentControl.PlayerData.TitleName)
                {
                    PlayerControl.CurrentControl.Send_ChangeTitleName(m_NowSelectTitleID);
                }
                else
                {
                    UIStation.Class<MessageUI>().MessageShow("稱號使用中");
                }
                break;
        }
    }

    /// <summary>
    /// Clears the list and adds one entry per table row, in table order. Each entry holds the ID
    /// and the flag from CheckTitleName.
    /// </summary>
    public void CheckTitleNameState()
    {
        m_SortTitleIDList.Clear();
        for(int i = 0; i < TableData.GetList<R_TitleName>().Count; i++)
        {
            ShowTitleNameData tempItem = new ShowTitleNameData();
            tempItem.m_TitleNameID = TableData.GetList<R_TitleName>()[i].ID;
            tempItem.m_GetFlag = CheckTitleName(tempItem.m_TitleNameID);
            m_SortTitleIDList.Add(tempItem);
        }
    }
    /// <summary>
    /// Returns 1 when the player meets the title's AchieveCount for its kind and 0 otherwise. For
    /// example, a WinGameCount title with AchieveCount 10 and WinsCount 12 returns 1. Kinds with no
    /// case use the state sign named by NameFlag, converted to a number.
    /// </summary>
    public int CheckTitleName(ushort iID)
    {
        int result = 0;
        int temp = 0;
        PlayerData mPlayerData = PlayerControl.CurrentControl.PlayerData;
        R_TitleName titleData = TableData.GetData<R_TitleName>(iID);
        switch ((eTitleType)titleData.Kind)
        {
            case eTitleType.LoseGameCount:
                if (mPlayerData.LoseCount >= titleData.AchieveCount)
                {
                    result = 1;
                }
                break;
            case eTitleType.PlayGame:
                if (mPlayerData.CombatCount >= titleData.AchieveCount)
                {
                    result = 1;
                }
                break;
            case eTitleType.WinGameCount:
                if (mPlayerData.WinsCount >= titleData.AchieveCount)
                {
                    result = 1;
                }
                break;
            case eTitleType.ContinueRightInGame:
            case eTitleType.ContinueErrorInGame:
            case eTitleType.PassStage:
                // A NumFlag of 0 skips the count lookup, so such a title stays 0.
                if (titleData.NumFlag != 0)
                {
                    temp = PlayerControl.GetStateSignCount(titleData.NumFlag);
                    if (temp >= titleData.AchieveCount)
                    {
                        result = 1;
                    }
                }
                break;
            default:
                result = Convert.ToInt16( PlayerControl.GetStateSign(titleData.NameFlag) );
                break;
        }

        return result;
    }

    /// <summary>
    /// Higher flags come first, and entries with equal flags go by ascending ID. For example, (ID
    /// 3, flag 0), (ID 1, flag 1), (ID 2, flag 1) sorts to 1, 2, 3.
    /// </summary>
    public void SortTitleNameList()
    {
        m_SortTitleIDList.Sort((x, y) =>
        {
            if (x.m_GetFlag == y.m_GetFlag)
                return x.m_TitleNameID.CompareTo(y.m_TitleNameID);
            return -x.m_GetFlag.CompareTo(y.m_GetFlag);
        });
    }
    /// <summary>
    /// Removes every entry matching the current title, then inserts it at index 0 with the flag
    /// forced to 1. This runs after sorting, so the current title stays first whatever its ID.
    /// </summary>
    public void SetNowTitleName2First()
    {
        m_SortTitleIDList.RemoveAll(Item => Item.m_TitleNameID == PlayerControl.CurrentControl.PlayerData.TitleName);

        ShowTitleNameData tempItem = new ShowTitleNameData();
        tempItem.m_TitleNameID = PlayerControl.CurrentControl.PlayerData.TitleName;
        tempItem.m_GetFlag = 1;
        m_SortTitleIDList.Insert(0, tempItem);
    }

    public void SelectFirstTitle()
    {
        OnItemClickEvent(m_ItemScriptList[0].gameObject);
    }

    /// <summary>
    /// Reuses the flags from the last CheckTitleNameState. It only reorders, relays the scroll view
    /// with the count, and reselects the top entry.
    /// </summary>
    public void UpdateChangeTitleResult()
    {
        SortTitleNameList();
        SetNowTitleName2First();

        m_ScrollEXScript.RsInit(m_SortTitleIDList.Count);
        SelectFirstTitle();
    }
}
