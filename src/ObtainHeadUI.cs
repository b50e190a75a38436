/*
 * Adds UI_ObtainHead to the prefab's UI object, then in Create fetches it and reuses its
 * ShowExcludeMask and HideExcludeMask methods as public delegates. Its view is refreshed through
 * UpdateView each time the form is shown.
 */
using UnityEngine;

public class ObtainHeadUI : UIController, IUIPrefab
{
    private UI_ObtainHead _obtainHeadUI;

    public System.Action ShowExcludeMask;

    public System.Action HideExcludeMask;

    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];
        UI.AddComponent<UI_ObtainHead>();
    }

    protected GameObject UI;

    #endregion

    protected override void Create()
    {
        _obtainHeadUI = UI.GetComponent<UI_ObtainHead>();

        EventHandler.OnShowForm = OnVisible;

        ShowExcludeMask = _obtainHeadUI.ShowExcludeMask;

        HideExcludeMask = _obtainHeadUI.HideExcludeMask;
    }

    void OnVisible()
    {
        _obtainHeadUI.UpdateView();
    }
}
