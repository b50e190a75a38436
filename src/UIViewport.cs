/*
 * Fits this camera's viewport rect and orthographic size to the screen area between two world
 * markers seen by sourceCamera, which defaults to Camera.main, and redoes this each LateUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera"), ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	// Fields
	public Camera sourceCamera = null;
	public Transform topLeft = null;
	public Transform bottomRight = null;
	private Camera mCam = null;
	public float fullSize = 1f;

	void Start()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so br supplies the bottom; tl (100,500) and br (300,200) on a
			// 1000x1000 screen give (0.1,0.2,0.2,0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
