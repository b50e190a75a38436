/*
 * Shows a mask overlay of a chosen type. StartMask stores the type and shows the form. MaskStart,
 * started on Create, waits until the controller is ready and then passes the stored type to
 * UI_Mask, so the type must be set before that point. ContinueMask and OnNext do nothing until the
 * UI_Mask has been found.
 */
using System.Collections;
using UnityEngine;

public class MaskUI : UIController, IUIPrefab
{
  public UI_Mask m_UI;
  private UI_Mask.eMaskType m_Type;
  protected GameObject UI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.UI = go[1];
    this.UI.AddComponent<UI_Mask>();
  }

  protected override void Create()
  {
    this.m_UI = this.FindChild("MaskUI(Clone)/UI").GetComponent<UI_Mask>();
    CoroutineManager.StartCoroutineEx((IEnumerator) this.MaskStart());
  }

  public void StartMask(UI_Mask.eMaskType iType)
  {
    this.m_Type = iType;
    this.Show();
  }

  private IEnumerator MaskStart()
  {
    while (!this.IsReady)
      yield return (object) null;
    this.m_UI.InitMaskData(this.m_Type);
  }

  public void ContinueMask()
  {
    if (!((Object) this.m_UI != (Object) null))
      return;
    this.m_UI.gameObject.SetActive(true);
  }

  public void OnNext()
  {
    if (!((Object) this.m_UI != (Object) null))
      return;
    this.m_UI.OnNext();
  }
}
