/*
 * Adds UI_outside to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class OutSideUI : UIController, IUIPrefab
{
  protected GameObject Menu;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.Menu = go[1];
    this.Menu.AddComponent<UI_outside>();
  }

  protected override void Create()
  {
  }
}
