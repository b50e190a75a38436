/*
 * Adds UI_provoke to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class ProvokeUI : UIController, IUIPrefab
{
  protected GameObject Provoke;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.Provoke = go[1];
    this.Provoke.AddComponent<UI_provoke>();
  }

  protected override void Create()
  {
  }
}
