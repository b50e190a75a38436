/*
 * Adds UI_023 to prefab slot 1, finds it again in Create by child path, and forwards title-change
 * result updates to it.
 */
using UnityEngine;

public class TitleNameUI : UIController, IUIPrefab
{
	protected GameObject UI; 

    private UI_023 m_TitleNameScript;

	void IUIPrefab.Attach(GameObject[] go)
	{
		this.UI = go[1];
        UI.AddComponent<UI_023>();
	}

	protected override void Create()
	{
        m_TitleNameScript = Extension.FindChild(this, "TitleNameUI(Clone)/UI").GetComponent<UI_023>();

	}

    public void UpdateTitleNameResult()
    {
        m_TitleNameScript.UpdateChangeTitleResult();
    }
}
