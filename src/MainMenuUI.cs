/*
 * Hosts the main menu screen: Attach adds UI_main to the prefab's second object and Create finds
 * it. Create also sets the show-form handler, which plays lobby music and resets the background,
 * and turns on the menu effects once the controller is ready.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuUI : UIController, IUIPrefab
{
  protected GameObject MainUI;
  public UI_main m_UI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.MainUI = go[1];
    this.MainUI.AddComponent<UI_main>();
  }

  protected override void Create()
  {
    this.m_UI = this.FindChild("MainMenuUI(Clone)/MainUI").GetComponent<UI_main>();
    // Assignment replaces any show-form handler set before.
    EventHandler.OnShowForm = new Action(this.OnVisible);
    CoroutineManager.StartCoroutineEx((IEnumerator) this.SetEffectActive());
  }

  private void OnVisible()
  {
    AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
    CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
  }

  private IEnumerator SetEffectActive()
  {
    while (!this.IsReady)
      yield return (object) null;
    this.m_UI.SetActive_Effect_Su(true);
    this.m_UI.SetActive_Effect(true);
  }
}
