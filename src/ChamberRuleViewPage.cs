/*
 * Wires B01 to OnReject and B02 to OnAccept, each raised only when set. Accept starts disabled
 * while the G01 scroll bar object is active and becomes enabled once the bar's value reaches 0.9.
 */
using UnityEngine;

public class ChamberRuleViewPage : ViewPageBase {
	private GameObject[] _buttons = new GameObject[2];
	private UIScrollBar _scrollBar;
	
	public System.Action OnReject;
	public System.Action OnAccept;
	
	public ChamberRuleViewPage(GameObject view)
		: base(view)
	{
		_buttons[0] = transform.Find("B01").gameObject;
		_buttons[1] = transform.Find("B02").gameObject;
		_scrollBar = transform.Find("G01/Scroll Bar").GetComponent<UIScrollBar>();
		
		UIEventListener.Get(_buttons[0]).onClick = (go) => 	{ if (OnReject != null) OnReject(); };
		UIEventListener.Get(_buttons[1]).onClick = (go) =>	{ if (OnAccept != null) OnAccept(); };
		
		_buttons[1].GetComponent<UIButton>().isEnabled = !_scrollBar.gameObject.activeSelf;
		_scrollBar.onChange.Add(new EventDelegate(() => {
			if (_scrollBar.value >= 0.9f)
				_buttons[1].GetComponent<UIButton>().isEnabled = true;
		}));
	}
	
	public void ResetPosition()
	{
		// Moving the bar back to 0 stays below the 0.9 threshold, so an Accept button that is
		// already enabled stays enabled.
		_scrollBar.value = 0;
	}
}
