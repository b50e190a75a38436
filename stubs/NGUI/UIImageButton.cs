// Stand-in for NGUI's UIImageButton: an enabled flag; a disabled one takes no taps (UICamera.Tap).
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	[SerializeField] protected bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}
}
