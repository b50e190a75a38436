/*
 * Adds UI_019 to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class PlayerInfoUI : UIController, IUIPrefab
{
  protected GameObject PlayerInfo;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.PlayerInfo = go[1];
    this.PlayerInfo.AddComponent<UI_019>();
  }

  protected override void Create()
  {
  }
}
