/*
 * Adds UI_ObtainTitle_Traffic to the second prefab object. Create fetches that component and
 * exposes its mask show and hide methods as delegates. It also hooks the show event so the
 * component's view refreshes every time the form is shown.
 */
using System;
using UnityEngine;

public class TrafficTitleUI : UIController, IUIPrefab
{
    private UI_ObtainTitle_Traffic _obtainHeadUI;

    public Action ShowExcludeMask;
    public Action HideExcludeMask;

    protected GameObject UI;

    #region override

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];

        UI.AddComponent<UI_ObtainTitle_Traffic>();
    }

    protected override void Create()
    {
        _obtainHeadUI = UI.GetComponent<UI_ObtainTitle_Traffic>();
        EventHandler.OnShowForm = OnVisible;
        ShowExcludeMask = _obtainHeadUI.ShowExcludeMask;
        HideExcludeMask = _obtainHeadUI.HideExcludeMask;
    }

    #endregion

    void OnVisible()
    {
        _obtainHeadUI.UpdateView();
    }
}
