/*
 * Shows the live event screen: the schedule text from every R_LiveSchedule row and the player's
 * live bonus. Its buttons show the live rules, return to the activity center, or open a join-live
 * tip window.
 */
using System.Collections.Generic;

using UnityEngine;
using MathLib;
using DataTable;
using FenvoTec;

public class UI_Live : UIControl
{
    UIButton m_BtnRule;
    UIButton m_BtnBack;
    UIButton m_BtnStart;

    UILabel _ScheduleLabel;
    UILabel _BonusLabel;

    /// <summary>
    /// Write-only: the setter writes straight to the label, so Create must find the labels before
    /// calling UpdateLiveSchedule or UpdateBonus.
    /// </summary>
    public string m_ScheduleContent
    {
        set { _ScheduleLabel.text = value; }
    }
    public uint m_Bonus
    {
        set { _BonusLabel.text = value.ToString(); }
    }
    protected override void Create()
    {
        GameObject rootObject = this.FindChild("UI_Live(Clone)").gameObject;

        m_BtnRule = rootObject.RegisterBtn("Btn_Rule", OnBtnRuleClick);
        m_BtnBack = rootObject.RegisterBtn("Btn_Back", OnBtnBackClick);
        m_BtnStart = rootObject.RegisterBtn("Btn_Start", OnBtnStartClick);

        _ScheduleLabel = rootObject.FindChild("Label_Schedule").GetComponent<UILabel>();
        _BonusLabel = rootObject.FindChild("Diamond_Pic/DiamondNum_Label").GetComponent<UILabel>();

        UpdateLiveSchedule();
        UpdateBonus();
    }

    public void UpdateLiveSchedule()
    {
        string content = string.Empty;

        List<R_LiveSchedule> listLiveSchedule = TableData.GetList<R_LiveSchedule>();
        // Rows are joined with a newline between them and none at the end, so rows A, B and C give
        // three lines. An empty table gives an empty string.
        for (int i = 0; i < listLiveSchedule.Count; ++i)
        {
            content += listLiveSchedule[i].mContent;
            if (i != listLiveSchedule.Count - 1)
            {
                content += "\n";
            }      
        }
        m_ScheduleContent = content;
    }

    public void UpdateBonus()
    {
        m_Bonus = PlayerControl.CurrentControl.m_EventLiveBonus;
    }

    public void OnBtnRuleClick(GameObject iObj)
    {
        // Show RuleUI
        UIStation.Class<EventRuleUI>().Show(SetRuleType);
    }
    public void SetRuleType()
    {
        UIStation.Class<EventRuleUI>().SetRuleType(eEventRuleType.Live);
    }

    public void OnBtnBackClick(GameObject iObj)
    {
        // Hide Live UI
        UIStation.Class<LiveUI>().Hide();

        // Back Actvity Center
        UIStation.Class<ActivityCenterUI>().Show();
    }

    /// <summary>
    /// The tip window is shown with a callback that switches its frame to LiveChallenge.
    /// </summary>
    public void OnBtnStartClick(GameObject iObj)
    {
        UIStation.Class<TipWindowUI>().Show(SetTipWindowJoinLive);
    }

    public void SetTipWindowJoinLive()
    {
        UIStation.Class<TipWindowUI>().SetTipFrame(eTipFrame.LiveChallenge);
    }

}
