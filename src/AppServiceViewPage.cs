/*
 * Wires B01 to raise OnReject and B02 to raise OnAccept, each only when a handler is set. Accept
 * starts disabled while the G01 scroll bar object is active and becomes enabled once the bar's
 * value reaches 0.9; nothing here disables it again.
 */
using UnityEngine;

public class AppServiceViewPage : ViewPageBase {
	private GameObject[] _buttons = new GameObject[2];
	private UIScrollBar _scrollBar;
	
	public System.Action OnReject;
	public System.Action OnAccept;
	
	public AppServiceViewPage(GameObject view)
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
}
