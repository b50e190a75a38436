/*
 * Stores prefab slots 1 and 2 in fields; Create adds no behaviour.
 */
using UnityEngine;

public class StartupUI : UIController, IUIPrefab
{
	protected GameObject G01;

	protected GameObject S00;

	void IUIPrefab.Attach(GameObject[] go)
	{
		this.G01 = go[1];
		this.S00 = go[2];
	}

	protected override void Create()
	{
	}
}
