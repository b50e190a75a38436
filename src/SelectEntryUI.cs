/*
 * Adds UI_018 to the prefab's second object; Create does nothing further.
 */
using UnityEngine;

public class SelectEntryUI : UIController, IUIPrefab
{
  protected GameObject EntryForm;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.EntryForm = go[1];
    this.EntryForm.AddComponent<UI_018>();
  }

  protected override void Create()
  {
  }
}
