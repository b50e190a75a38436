// Stand-in for NGUI's UIPlaySound: plays its clip when its object is clicked.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	void OnClick()
	{
		if (enabled && audioClip != null)
		{
			NGUITools.PlaySound(audioClip, 1f);
		}
	}
}
