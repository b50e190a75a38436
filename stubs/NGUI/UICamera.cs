// Stand-in for NGUI's UICamera: the global event hooks, the current touch, and Tap for the host to deliver a tap.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
	}

	public static VoidDelegate onClick;
	public static VoidDelegate onDoubleClick;
	public static BoolDelegate onHover;
	public static BoolDelegate onPress;
	public static BoolDelegate onSelect;
	public static FloatDelegate onScroll;
	public static VectorDelegate onDrag;
	public static ObjectDelegate onDrop;
	public static KeyCodeDelegate onKey;
	public static BoolDelegate onTooltip;

	// The touch being handled; null between events.
	public static MouseOrTouch currentTouch;

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go))
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A tap on go: press, release, then click, each to the global hook first and then to the object.
	// An object whose collider is off is not hit at all; a disabled button, or a disabled image
	// button, takes the press but not the click (an image button not even the press).
	public static void Tap(GameObject go)
	{
		if (!NGUITools.GetActive(go))
		{
			return;
		}
		Collider col = go.GetComponent<Collider>();
		UIImageButton image = go.GetComponent<UIImageButton>();
		if ((col != null && !col.enabled) || (image != null && !image.isEnabled))
		{
			return;
		}
		currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		currentTouch.pressed = go;
		if (onPress != null) onPress(go, true);
		Notify(go, "OnPress", true);
		if (onPress != null) onPress(go, false);
		Notify(go, "OnPress", false);
		UIButton button = go.GetComponent<UIButton>();
		if (NGUITools.GetActive(go) && (button == null || button.isEnabled))
		{
			if (onClick != null) onClick(go);
			Notify(go, "OnClick", null);
		}
		currentTouch = null;
	}
}
