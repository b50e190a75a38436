/*
 * Shows event rules. Attach adds UI_Rule_Activity to the menu and Create finds it by path.
 * SetRuleType writes into it, so it must be called after Create.
 */
using UnityEngine;
using TalteNo;
using KitFramework.UI;

public class EventRuleUI : UIController, IUIPrefab
{
    public UI_Rule_Activity m_script;
    
    protected GameObject Menu;

    void IUIPrefab.Attach(GameObject[] go)
    {
        //建立UI物件
        Menu = go[1];
        Menu.AddComponent<UI_Rule_Activity>();
    }

    protected override void Create()
    {        
        //指定主介面
        m_script = this.FindChild("EventRuleUI(Clone)/Menu").GetComponent<UI_Rule_Activity>();
    }

    public void SetRuleType(eEventRuleType iType)
    {
        m_script.m_EventRuleType = iType;
    }    
}
