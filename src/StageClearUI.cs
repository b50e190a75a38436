/*
 * Adds the UI_bossUp component to the prefab's StageClear object on attach; Create does nothing
 * more.
 */
using UnityEngine;

public class StageClearUI : UIController, IUIPrefab
{
	protected GameObject StageClear;
    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        this.StageClear = go[1];
        this.StageClear.AddComponent<UI_bossUp>();
    }


    #endregion

    protected override void Create()
    {
    }
}
