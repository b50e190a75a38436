/*
 * Shows a floating text message. MessageShow stores the text and shows the form, and ShowStr,
 * started on Create, waits until the controller is ready and then hands the stored text to UI_027
 * once.
 */
using System.Collections;
using UnityEngine;

public class MessageUI : UIController, IUIPrefab
{
  public UI_027 m_UI;
  private string m_Str_Show;
  protected GameObject UI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.UI = go[1];
    this.UI.AddComponent<UI_027>();
  }

  protected override void Create()
  {
    this.m_UI = this.FindChild("MessageUI(Clone)/UI").GetComponent<UI_027>();
    CoroutineManager.StartCoroutineEx((IEnumerator) this.ShowStr());
  }

  public void MessageShow(string iStr)
  {
    this.m_Str_Show = iStr;
    this.Show();
  }

  /// <summary>Move is the only style, the floating message MessageShow(string) gives.</summary>
  public void MessageShow(string iStr, eMessageUIType iType)
  {
    this.MessageShow(iStr);
  }

  private IEnumerator ShowStr()
  {
    while (!this.IsReady)
      yield return (object) null;
    this.m_UI.Show(this.m_Str_Show);
  }
}
