/*
 * Adds UI_024 to the prefab's object at index 1; Create adds nothing further.
 */
using UnityEngine;

public class ChangeCoinUI : UIController, IUIPrefab
{
	protected GameObject Menu;
    void IUIPrefab.Attach(GameObject[] go)
    {
        Menu = go[1];
        Menu.AddComponent<UI_024>();
    }

    protected override void Create()
    {
    }
}
