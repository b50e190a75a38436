/*
 * Wires the B01 button under the given view so that a click hides the simulate UI and opens the
 * entry selector held by CommonObject.
 */
using UnityEngine;
using TableEnum;
using System;
using Facebook;

public class ExerciseViewPage : ViewPageBase
{
	const byte EveryDayMaxChallengableNum = 3;


	private UIScrollBar _scrollBar;

	private GameObject[] _GoButtons = new GameObject[4];

	public ExerciseViewPage(GameObject view)
		: base(view)
	{
		_scrollBar = transform.Find("G01/Scroll Bar").GetComponent<UIScrollBar>();
		_GoButtons[0] = transform.Find("B01").gameObject;

		UIEventListener.Get(_GoButtons[0]).onClick = delegate(GameObject go)
														{

															// While live mode is open the click does nothing.
															if (Login.Instance.IsOpenLive)
																return;
															UIStation.Class<SimulateUI>().Hide();
															CommonObject<SelectEntry>.Object.Open();

														};
	}

}
