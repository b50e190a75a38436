/*
 * Wires B01 to OnReject and B02 to OnAccept, each raised only when set. Accept is gated by the G01
 * scroll bar and becomes enabled once the bar's value reaches 0.9.
 */
using UnityEngine;

public class PersonalDataTermViewPage : ViewPageBase {
	private GameObject[] _buttons = new GameObject[2];
	private UIScrollView _scrollview;
	private UIScrollBar _scrollBar;
	
	public System.Action OnReject;
	public System.Action OnAccept;
	
	public PersonalDataTermViewPage(GameObject view)
		: base(view)
	{
		_buttons[0] = transform.Find("B01").gameObject;
		_buttons[1] = transform.Find("B02").gameObject;
		_scrollBar = transform.Find("G01/Scroll Bar").GetComponent<UIScrollBar>();
		_scrollview = transform.Find("G01/G02").GetComponent<UIScrollView>();
		
		UIEventListener.Get(_buttons[0]).onClick = (go) => 	{ if (OnReject != null) OnReject(); };
		UIEventListener.Get(_buttons[1]).onClick = (go) =>	{ if (OnAccept != null) OnAccept(); };
		
		// Here Accept starts enabled when the scroll bar's alpha is zero.
		_buttons[1].GetComponent<UIButton>().isEnabled = _scrollBar.alpha == 0;
		// Enabling is one-way: scrolling back below 0.9 leaves Accept enabled.
		_scrollBar.onChange.Add(new EventDelegate(() => {
			if (_scrollBar.value >= 0.9f)
				_buttons[1].GetComponent<UIButton>().isEnabled = true;
		}));
	}
}
