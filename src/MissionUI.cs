/*
 * Adds UI_Mission to the prefab's Main object on attach, then in Create looks it up by path and
 * exposes it as mUIScript.
 */
using UnityEngine;

public class MissionUI : UIController, IUIPrefab
{
    public UI_Mission mUIScript;

    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        Main = go[1];
        Main.AddComponent<UI_Mission>();
    }
	
	protected GameObject Main;
    #endregion

    protected override void Create()
    {
        mUIScript = this.FindChild("MissionUI(Clone)/Main").GetComponent<UI_Mission>();
    }
}
