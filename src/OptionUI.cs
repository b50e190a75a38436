/*
 * Adds UI_021 to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class OptionUI : UIController, IUIPrefab
{
  protected GameObject UI;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.UI = go[1];
    this.UI.AddComponent<UI_021>();
  }

  protected override void Create()
  {
  }
}
