// Stand-in for NGUI's UIEventListener: turns the messages sent to its object into delegate calls.
using System;
using UnityEngine;

/// <summary>
/// Unlike NGUI's listener, this one relays only click, press and drag-out; hover, scroll and the
/// rest get no delegate.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onPress;
	[NonSerialized] public VoidDelegate onDragOut;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
		{
			onPress(gameObject, isPressed);
		}
	}

	void OnDragOut(GameObject draggedObject)
	{
		if (onDragOut != null)
		{
			onDragOut(gameObject);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}
