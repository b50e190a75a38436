/*
 * Wires the start button in the cloned island prefab. A click raises OnUseFacebookAccount if it
 * has a handler, and dragging off the button logs out of Facebook when a session is active.
 */
using UnityEngine;
using System;

public class UI_main_island : UIControl
{
	public Action OnUseFacebookAccount;

	private GameObject _LoginFBBtn;

	public UI_main_island ()
	{

	}

	protected override void Create ()
	{
		PrefabControl pc = transform.GetComponent<PrefabControl> ();
		Transform island = pc.CloneObject.transform;
		//使用FB登入
		_LoginFBBtn = island.Find ("BTN_start").gameObject;
		UIEventListener.Get (_LoginFBBtn).onClick = _LoginAction;
		UIEventListener.Get (_LoginFBBtn).onDragOut = (GameObject go) => {
			if (FacebookClient.IsLoggedIn) {
				FacebookClient.Logout ();
			}
		};
	}

	void _LoginAction (GameObject go)
	{
		FBLogin ();
	}

	public void FBLogin ()
	{
		if (OnUseFacebookAccount != null) {
			OnUseFacebookAccount ();
		}
	}


}
