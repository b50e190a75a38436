/*
 * Runs the activity center menu. Create finds the cloned UI, sets up the back and rank buttons and
 * the three items, and routes every click to OnBtnClick, which picks the action by the clicked
 * object's name.
 */
using System;
using UnityEngine;


public class UI_Daren_1 : UIControl
{
    GameObject m_Obj_UI;
    GameObject m_Obj_Item1;
    GameObject m_Obj_Item2;
    GameObject m_Obj_Item3;
    UIButton m_Btn_Rank;
    UIButton m_Btn_Back;
    UISprite _trafficSprite;
    GameObject _trafficParticle;

    protected override void Create()
    {
        m_Obj_UI = base.transform.FindChild("UI_Daren_1(Clone)").gameObject;
        // All buttons and items share OnBtnClick, so a new entry needs a matching case there.
        m_Btn_Rank = m_Obj_UI.RegisterBtn("Btn_Rank", OnBtnClick);
        m_Btn_Back = m_Obj_UI.RegisterBtn("Btn_Back", OnBtnClick);
        m_Obj_Item1 = m_Obj_UI.FindChild("DragUI/ScrollView_Item/Item1").gameObject;
        UIEventListener.Get(m_Obj_Item1).onClick = OnBtnClick;
        m_Obj_Item2 = m_Obj_UI.FindChild("DragUI/ScrollView_Item/Item2").gameObject;
        UIEventListener.Get(m_Obj_Item2).onClick = OnBtnClick;
        m_Obj_Item3 = m_Obj_UI.FindChild("DragUI/ScrollView_Item/Item3").gameObject;
        UIEventListener.Get(m_Obj_Item3).onClick = OnBtnClick;

        _trafficSprite = m_Obj_Item3.FindChild("S01").GetComponent<UISprite>();
        _trafficParticle = m_Obj_Item3.FindChild("Particle").gameObject;
        // Item3's particle is always on. Item1's follows m_IsEventLiveOpen here and
        // SetEffect_Daren afterwards.
        _trafficParticle.SetActive(true);
        if (PlayerControl.CurrentControl.m_IsEventLiveOpen)
        { m_Obj_Item1.FindChild("Particle").gameObject.SetActive(true); }
        else
        { m_Obj_Item1.FindChild("Particle").gameObject.SetActive(false); }
    }

    /// <summary>
    /// 大人挑戰開關
    /// </summary>
    /// <param name="iIsTrue">true：開啟；false：關閉</param>
    public void SetEffect_Daren(bool iIsTrue)
    {
        // Flips the same Item1 particle that Create set from m_IsEventLiveOpen.
        if (iIsTrue)
        { m_Obj_Item1.FindChild("Particle").gameObject.SetActive(true); }
        else
        { m_Obj_Item1.FindChild("Particle").gameObject.SetActive(false); }
    }


    /// <summary>
    /// Case labels must match the prefab's GameObject names. Back returns to the main menu, Rank
    /// only logs, Item1 opens LiveUI and Item2 shows the Daren stages. Item3 requests stage info
    /// only when CheckOpenTrafficStage allows it and otherwise shows a not-open notice.
    /// </summary>
    void OnBtnClick(GameObject iObj)
    {
        switch (iObj.name)
        {
            case "Btn_Back":
                Debug.Log(" 返回主頁面 ");
                UIStation.Class<ActivityCenterUI>().Hide();
                UIStation.Class<MainMenuUI>().Show();
                break;
            case "Btn_Rank":
                Debug.Log(" 排行榜 ");
                break;
            case "Item1":
                UIStation.Class<ActivityCenterUI>().Hide();
                UIStation.Class<LiveUI>().Show();
                break;
            case "Item2":
                UIStation.Class<ActivityCenterUI>().Hide();
                CommonObject<DarenStage>.Object.ShowStage();
                break;
            case "Item3":
                if (CommonObject<DarenStage>.Object.CheckOpenTrafficStage())
                {
                    CommonObject<DarenStage>.Object.RequestStageInfo();
                }
                else
                {
                    UIStation.Class<MessageUI>().MessageShow(" 尚未開放 ", eMessageUIType.Move);
                }
                break;
            default:
                Debug.Log(" 尚未開放 ");
                break;
        }
    }
}
