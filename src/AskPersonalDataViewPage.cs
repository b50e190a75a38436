/*
 * Wires B01 to raise OnReview and B02 to raise OnSubmit; a click with no handler assigned does
 * nothing.
 */
using UnityEngine;

public class AskPersonalDataViewPage : ViewPageBase {
	private GameObject[] _buttons = new GameObject[2];
	
	public System.Action OnReview;
	public System.Action OnSubmit;
	
	public AskPersonalDataViewPage(GameObject view)
		: base(view)
	{
		_buttons[0] = transform.Find("B01").gameObject;
		_buttons[1] = transform.Find("B02").gameObject;
		
		UIEventListener.Get(_buttons[0]).onClick = (go) => 	{ if (OnReview != null) OnReview(); };
		UIEventListener.Get(_buttons[1]).onClick = (go) =>	{ if (OnSubmit != null) OnSubmit(); };
	}
}
