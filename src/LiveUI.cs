/*
 * Attaches the UI_Live component to the prefab's Menu object; Create does nothing else.
 */
using UnityEngine;

public class LiveUI : UIController, IUIPrefab
{
    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        Menu = go[1];
        Menu.AddComponent<UI_Live>();
    }

    protected GameObject Menu;
    #endregion

    protected override void Create()
    {
    }
}
