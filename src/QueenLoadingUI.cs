/*
 * Shows loading progress from the shared QueenLoading object. The same handler runs on both show
 * and hide. It always unsubscribes first, so the view never receives duplicate updates, and it
 * subscribes again and starts an update only while the form is visible. Each update copies
 * Progress to the UI_006 view.
 */
using System;
using UnityEngine;

public class QueenLoadingUI : UIController, IUIPrefab
{
  private UI_006 _LoadingView;
  private QueenLoading _loadingData;
  protected GameObject LoadingUI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.LoadingUI = go[1];
    this.LoadingUI.AddComponent<UI_006>();
  }

  protected override void Create()
  {
    this._LoadingView = this.Component<UI_006>(this.LoadingUI);
    EventHandler.OnShowForm = new Action(this.OnVisible);
    EventHandler.OnHideForm = new Action(this.OnVisible);
  }

  private void OnVisible()
  {
    this._loadingData = CommonObject<QueenLoading>.Object;
    // Removing a handler that was never added has no effect, so the first call needs no check.
    this._loadingData.OnUpdate -= new Action(this.OnUpdate);
    if (!this.Visible)
      return;
    this._loadingData.OnUpdate += new Action(this.OnUpdate);
    this._loadingData.DoUpdate();
  }

  private void OnUpdate()
  {
    this._LoadingView.Progress = this._loadingData.Progress;
  }
}
