/*
 * Shows one of several rule panels for an event, chosen through the m_EventRuleType property.
 * Create finds the panels, the schedule label and the confirm button by path under the cloned
 * root. Setting the property toggles the panels, and the Activity01 case also rebuilds the
 * schedule text from every R_DarenSchedule row. Confirming hides EventRuleUI.
 */
using UnityEngine;
using System.Text;

public class UI_Rule_Activity : UIControl
{
    private Transform   m_LiveTrans;
    private Transform   m_DarenTrans;
    private Transform   m_Activity_01;

    private UILabel _ScheduleLabel;
    
	private eEventRuleType _EventRuleType;

    /// <summary>
    /// The setter stores the value and switches panels at once; values outside the three cases only
    /// store it.
    /// </summary>
    public eEventRuleType m_EventRuleType
    {
		get { return _EventRuleType; }
		set {
			_EventRuleType = value;
			
			switch(value)
			{
			case eEventRuleType.Daren:
				m_DarenTrans.gameObject.SetActive(true);
				m_LiveTrans.gameObject.SetActive(false);
				m_Activity_01.gameObject.SetActive(false);
				break;
			case eEventRuleType.Live:
				m_DarenTrans.gameObject.SetActive(false);
				m_LiveTrans.gameObject.SetActive(true);
				m_Activity_01.gameObject.SetActive(false);
				break;
			case eEventRuleType.Activity01:
				m_DarenTrans.gameObject.SetActive(false);
				m_Activity_01.gameObject.SetActive(true);
				UpdateLiveSchedule();
				break;
			}
		}
	}

    /// <summary>
    /// Write-only shortcut for the schedule label's text.
    /// </summary>
    public string m_ScheduleContent 
    { 
        set { _ScheduleLabel.text = value; } 
    }
	
	protected override void Create()
	{
        // All lookups are path based, so renaming any of these children in the prefab breaks
        // Create.
        Transform rootTrans = this.FindChild("UI_Rule_Activity(Clone)");
        m_LiveTrans =  rootTrans.FindChild("Rule_Live");
        m_DarenTrans = rootTrans.FindChild("Rule_Daren");
        m_Activity_01 = rootTrans.FindChild("Activity_01");
        _ScheduleLabel = rootTrans.FindChild("Activity_01/Drag/Label_Schedule").GetComponent<UILabel>();

        UIEventListener.Get( rootTrans.FindChild("B01").gameObject).onClick = OnBtnConfirmClick;
	}

	public void OnBtnConfirmClick(GameObject iObj)
	{
		UIStation.Class<EventRuleUI>().Hide();
	}
	
    /// <summary>
    /// Rows are joined with line breaks between them and none at the end; two rows "A" and "B" give
    /// "A\nB", and an empty table gives an empty string.
    /// </summary>
    public void UpdateLiveSchedule()
    {
        StringBuilder sb = new StringBuilder();
        System.Collections.Generic.List<R_DarenSchedule> scheduleList = TableData.GetList<R_DarenSchedule>();
        if (scheduleList.Count > 0)
        {
            sb.Append(scheduleList[0].Content);
        }
        for (int i = 1; i < scheduleList.Count;i++ )
        {
            sb.AppendLine();
            sb.Append(scheduleList[i].Content);
        }
        m_ScheduleContent = sb.ToString();
    }
}
