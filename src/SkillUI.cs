/*
 * Hosts the skill screen, whose page logic lives in the UI_022 component that Attach adds to the
 * second prefab object. Create, and UpdateData when asked, pick the page from the player's
 * Skill.m_UpgradeState. m_Control exposes the component to other code.
 */
using UnityEngine;
public class SkillUI :  UIController , IUIPrefab
{
    protected GameObject Main;
    protected UI_022 Control;

    //default kind is MainMenu. Return True when Not upgrading
    public bool ShowWithUpgradeState()
    {
        // If the timer has already run out, the finish request is sent and the screen is not
        // shown; in every other state the screen is shown. The return value is true only when no
        // upgrade is pending.
        if (PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState == Skill.UpgradeState.UpgradeFinish)
        {
            PlayerControl.CurrentControl.PlayerData.m_Skill.AskToUpgradeFinish();
        }
        else 
        {
            Show();
        }

        return PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState == Skill.UpgradeState.None;
    }

    public void UpdateData(bool bCheckSwitchSubMenu = false)
    {
        //can't switch submenu after UpgradeSkill received, else triggle Begin and Finish together
        if (bCheckSwitchSubMenu)
        {
            SwitchSubMenu();
        }

        m_Control.UpdateData();
    }

    private void SwitchSubMenu()
    {
        // UpgradeFinish has no case, so in that state the current page stays as it is.
        switch(PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState)
        {
            case Skill.UpgradeState.None:
                m_Control.SwitchSubMenu( UI_022.PageKind.Main );
                break;

            case Skill.UpgradeState.Upgrading:
                m_Control.SwitchSubMenu( UI_022.PageKind.UpgradeCutDownTime );
                break;

            case Skill.UpgradeState.UpgradeFinishWait:
                m_Control.SwitchSubMenu( UI_022.PageKind.UpgradeSuccess );
                break;
        }
    }

    void IUIPrefab.Attach(GameObject[] go)
    {
        Main = go[1]; // The 1st objec is control
        Control = Main.AddComponent<UI_022>();
    }

    protected override void Create()
    {
        SwitchSubMenu();
    }

    public UI_022 m_Control
    { 
        get {return Control;}
    }
}
