// Stand-in for NGUI's UIScrollView: moves its panel when pressed and dragged or scrolled.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Units the content moves per unit of scroll delta.
	const float ScrollStep = 10f;

	bool mPressed;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void Press(bool pressed)
	{
		if (!enabled)
		{
			return;
		}
		mPressed = pressed;
		if (pressed)
		{
			DisableSpring();
		}
	}

	// Follows the current touch's movement while pressed.
	public void Drag()
	{
		if (enabled && mPressed && UICamera.currentTouch != null)
		{
			MoveRelative(new Vector3(UICamera.currentTouch.delta.x, UICamera.currentTouch.delta.y, 0f));
		}
	}

	// Scrolls along the longer side of the clip region; a negative delta moves the content right or up.
	public void Scroll(float delta)
	{
		if (!enabled)
		{
			return;
		}
		Vector2 size = panel != null ? panel.GetViewSize() : Vector2.zero;
		float step = -delta * ScrollStep;
		MoveRelative(size.y > size.x ? new Vector3(0f, step, 0f) : new Vector3(step, 0f, 0f));
	}

	public void DisableSpring()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
	}

	// Moves the panel's object and shifts its clip offset back, so the clipped area stays on screen.
	internal static void MovePanel(GameObject go, Vector3 relative)
	{
		go.transform.localPosition += relative;
		UIPanel p = go.GetComponent<UIPanel>();
		if (p != null)
		{
			Vector2 offset = p.clipOffset;
			p.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
		}
	}

	void MoveRelative(Vector3 relative)
	{
		MovePanel(gameObject, relative);
	}
}
