/*
 * Adds UI_ObtainTitle to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class ObtainTitleUI : UIController, IUIPrefab
{
  protected GameObject ObtainTitle;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.ObtainTitle = go[1];
    this.ObtainTitle.AddComponent<UI_ObtainTitle>();
  }

  protected override void Create()
  {
  }
}
