/*
 * Wraps a tip-window prefab. Attach adds a UI_Smallwindow to the second prefab object, and Create
 * finds that component by path. SetTipFrame and UpdateContinueInfo pass their arguments straight
 * to it.
 */
using UnityEngine;

public class TipWindowUI : UIController, IUIPrefab
{
    public UI_Smallwindow m_script = null;

    protected GameObject Menu;

    #region override

    void IUIPrefab.Attach(GameObject[] go)
    {
        Menu = go[1];

        Menu.AddComponent<UI_Smallwindow>();
    }

    protected override void Create()
    {
        m_script = this.FindChild("TipWindowUI(Clone)/Menu").GetComponent<UI_Smallwindow>();
    }

    #endregion

    public void SetTipFrame(eTipFrame iType)
    {
        m_script.SetTipContent(iType);
    }

    public void UpdateContinueInfo(byte iQuestionNum, byte iContinueTimes)
    {
        m_script.UpdateContinueInfo(iQuestionNum, iContinueTimes);
    }
}
