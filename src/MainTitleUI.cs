/*
 * Attaches UI_Title_Info to the prefab's second object and, on Create, keeps a reference to it
 * found through its clone path.
 */
using UnityEngine;

public class MainTitleUI : UIController, IUIPrefab
{
  public UI_Title_Info m_UI;
  protected GameObject MainTitleInfoUI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.MainTitleInfoUI = go[1];
    this.MainTitleInfoUI.AddComponent<UI_Title_Info>();
  }

  protected override void Create()
  {
    this.m_UI = this.FindChild("MainTitleUI(Clone)/MainTitleInfoUI").GetComponent<UI_Title_Info>();
  }
}
