/*
 * Lets a UI element forward NGUI press, drag and scroll events to a UIScrollView. If none is
 * assigned, Awake finds one among its children.
 */
using UnityEngine;

public class DragForUIPanel : MonoBehaviour
{
	public UIScrollView draggablePanel;

	void Awake() {
		if (draggablePanel == null) {
			draggablePanel = transform.GetComponentInChildren<UIScrollView>();
		}
	}

	void OnPress(bool pressed) {
		if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) {
			draggablePanel.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta) {
		if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) {
			// The drag delta is not passed on.
			draggablePanel.Drag();
		}
	}

	void OnScroll(float delta) {
		if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) {
			draggablePanel.Scroll(delta);
		}
	}
}
