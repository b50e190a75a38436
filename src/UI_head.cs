/*
 * Lets the player pick a portrait from a paged grid of head icons and send the choice. Create
 * builds a fixed pool of icon objects from a template. ShowIcon then fills the first slots for one
 * tab: activity icons, or normal icons that start with ID 0 and include only those whose unlock
 * stage condition is met. The current portrait is moved to slot 0 and marked selected. Clicks move
 * the BOD_019 marker and m_NowSelectIconID, and confirm sends the choice only when it differs from
 * the current portrait.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_head : UIControl
{
    /// <summary>
    /// Grid layout: pages of 3 columns by 2 rows, 270 apart horizontally and 240 vertically, with
    /// each page shifted 810 to the right.
    /// </summary>
    public const int ICON_START_X = -270;
    public const int ICON_START_Y = 120;
    public const int GAP_X = 270;
    public const int GAP_3X = 810;
    public const int GAP_Y = 240;
    public const int PAGE_NUM = 6;
    public const int ROW_NUM = 3;
    public const int COLUMN_NUM = 2;
    public Transform m_RootTrans;
    public Transform m_CloneIconTrans;
    public Transform m_DragParentTrans;
    public List<R_HeadIcon> m_HeadIconDataList;
    public byte m_InitObjNum;
    public List<GameObject> m_HeadIconTransList;
    public eIconType m_NowIconType;
    public ushort m_NowSelectIconID;
    public ImageManager m_Imagemanager;

    protected override void Create()
    {
        m_RootTrans = Extension.FindChild(this, "UI_head(Clone)");
        UIEventListener.Get(m_RootTrans.FindChild("B00").gameObject).onClick = OnCancelClick;
        UIEventListener.Get(m_RootTrans.FindChild("B03").gameObject).onClick = OnConfirmClick;
        m_CloneIconTrans = m_RootTrans.FindChild("HeadIconBak");
        m_DragParentTrans = m_RootTrans.FindChild("Drag/ScrollView");
        m_Imagemanager = CommonObject<ImageManager>.Object;
        m_HeadIconDataList = TableData.GetList<R_HeadIcon>();
        // IDs below 101 are normal portraits and 101 or more are activity ones. The normal count
        // starts at 1 for ID 0, which ShowIcon adds, and the pool is sized to the larger group,
        // plus one for the current portrait when ShowIcon adds it from the other tab.
        byte normalCount = 1;
        byte activityCount = 0;
        for (int i = 0; i < m_HeadIconDataList.Count; i++)
        {
            if (m_HeadIconDataList[i].ID < 101)
            {
                normalCount++;
            }
            else
            {
                activityCount++;
            }
        }
        if (normalCount >= activityCount)
        {
            m_InitObjNum = (byte)(normalCount + 1);
        }
        else
        {
            m_InitObjNum = (byte)(activityCount + 1);
        }
        m_HeadIconTransList = new List<GameObject>();
        m_NowIconType = eIconType.Null;
        InitIconObj();
        ShowIcon(eIconType.Normal);
    }

    public void InitIconObj()
    {
        for (int i = 0; i < m_InitObjNum; i++)
        {
            GameObject icon = Object.Instantiate(m_CloneIconTrans.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            icon.name = "Icon" + i;
            icon.transform.parent = m_DragParentTrans.transform;
            icon.transform.localScale = m_CloneIconTrans.transform.localScale;
            // Slot 3 lands at (-270, -120), the first column of the second row. Slot 7 lands at
            // (-270 + 270 + 810, 120) = (810, 120), the second column of page two's top row.
            icon.transform.localPosition = new Vector3((float)(ICON_START_X + GAP_X * (i % 3) + GAP_3X * (i / 6)), (float)(ICON_START_Y - GAP_Y * (i / 3 % 2)));
            icon.SetActive(true);
            // HeadIconData holds the icon ID that OnIconClick reads back.
            icon.AddComponent<HeadIconData>();
            UIEventListener.Get(icon).onClick = OnIconClick;
            m_HeadIconTransList.Add(icon);
        }
    }

    public void ShowIcon(eIconType iType)
    {
        m_NowIconType = iType;
        // Every pooled slot is hidden first, so slots left over from a longer tab do not stay
        // visible.
        CloseAllIconObj();
        CloseSelectIconSprite();
        List<ushort> iconIDs = new List<ushort>();
        if (iType == eIconType.Normal)
        {
            iconIDs.Add((ushort)0);
        }
        for (int i = 0; i < m_HeadIconDataList.Count; i++)
        {
            switch (iType)
            {
                case eIconType.Activity:
                    if (m_HeadIconDataList[i].ID < 101)
                    {
                        continue;
                    }
                    break;
                case eIconType.Normal:
                    if (m_HeadIconDataList[i].ID >= 101)
                    {
                        continue;
                    }
                    // A normal icon is offered only when the player's sign count for its flag
                    // stage reaches that stage's CheckNum.
                    R_Stage stage = TableData.GetData<R_Stage>((int)m_HeadIconDataList[i].FlagStageID);
                    ushort signCount = PlayerControl.GetStateSignCount(stage.CheckSign);
                    if (signCount < stage.CheckNum)
                    {
                        continue;
                    }
                    break;
            }
            iconIDs.Add(m_HeadIconDataList[i].ID);
        }
        // Removing and then inserting the current portrait puts it once, at the front.
        iconIDs.RemoveAll((ushort item) => item == PlayerControl.CurrentControl.PlayerData.LevelPicID);
        iconIDs.Insert(0, PlayerControl.CurrentControl.PlayerData.LevelPicID);
        for (int i = 0; i < iconIDs.Count; i++)
        {
            // ID 0 loads the player's Facebook picture; any other ID loads the table's PicName.
            if (iconIDs[i] == 0)
            {
                m_Imagemanager.GetFBPic(Extension.FindChild(m_HeadIconTransList[i], "player_icon").GetComponent<UISprite>(), FBController.Instance.UserID);
            }
            else
            {
                m_Imagemanager.GetPic(Extension.FindChild(m_HeadIconTransList[i], "player_icon").GetComponent<UISprite>(), TableData.GetData<R_HeadIcon>((int)iconIDs[i]).PicName);
            }
            if (i == 0)
            {
                Extension.FindChild(m_HeadIconTransList[i], "BOD_019").gameObject.SetActive(true);
                m_NowSelectIconID = iconIDs[i];
            }
            m_HeadIconTransList[i].GetComponent<HeadIconData>().m_ID = iconIDs[i];
            m_HeadIconTransList[i].SetActive(true);
        }
        CheckScrollView(iconIDs.Count);
    }

    public void CheckScrollView(int iItemCount)
    {
        // Six icons fill one page, so scrolling is switched on only past that.
        if (iItemCount <= 6)
        {
            m_DragParentTrans.GetComponent<UIScrollView>().enabled = false;
        }
        else
        {
            m_DragParentTrans.GetComponent<UIScrollView>().enabled = true;
        }
    }

    public void OnIconClick(GameObject iObj)
    {
        CloseSelectIconSprite();
        Extension.FindChild(iObj, "BOD_019").gameObject.SetActive(true);
        m_NowSelectIconID = iObj.GetComponent<HeadIconData>().m_ID;
    }

    public void CloseAllIconObj()
    {
        for (int i = 0; i < m_HeadIconTransList.Count; i++)
        {
            m_HeadIconTransList[i].gameObject.SetActive(false);
        }
    }

    public void CloseSelectIconSprite()
    {
        for (int i = 0; i < m_HeadIconTransList.Count; i++)
        {
            Extension.FindChild(m_HeadIconTransList[i], "BOD_019").gameObject.SetActive(false);
        }
    }

    public void OnCancelClick(GameObject iObj)
    {
        // Cancel returns to the player info screen without sending anything.
        UIStation.Class<ChangeHeadIconUI>().Hide();
        UIStation.Class<PlayerInfoUI>().Show();
    }

    public void OnConfirmClick(GameObject iObj)
    {
        // No request is sent when the selection equals the current portrait.
        if (m_NowSelectIconID == PlayerControl.CurrentControl.PlayerData.LevelPicID)
        {
            return;
        }
        Debug.Log("m_NowSelectIconID = " + m_NowSelectIconID);
        PlayerControl.CurrentControl.Send_ChangeLevelPicID(m_NowSelectIconID);
    }
}
