/*
 * Attaches the UI_newCharts component to the prefab's Main object; Create adds nothing further.
 */
using UnityEngine;

public class NewChartsUI : UIController, IUIPrefab
{
    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        Main = go[1];
        Main.AddComponent<UI_newCharts>();
    }

    protected GameObject Main;
    #endregion

    protected override void Create()
    {
    }
}
