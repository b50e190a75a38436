/*
 * Adds UI_head to object 1, finds it again by path in Create, and lets UpdateIcon redraw the icon
 * type UI_head currently holds.
 */
using UnityEngine;

public class ChangeHeadIconUI : UIController, IUIPrefab
{
	protected GameObject Menu;
    public UI_head mScript;
    void IUIPrefab.Attach(GameObject[] go)
    {
        Menu = go[1];
        Menu.AddComponent<UI_head>();
    }

    protected override void Create()
    {
        mScript = this.FindChild("ChangeHeadIconUI(Clone)/Menu").GetComponent<UI_head>();
    }

    public void UpdateIcon()
    {
        mScript.ShowIcon(mScript.m_NowIconType);
    }
}
