// Stand-in for NGUI's UIPanel: keeps alpha and the clip region, and reports moves of the clip offset.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	[NonSerialized] public OnClippingMoved onClipMove;

	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected Vector4 mClipRange;
	[SerializeField] protected Vector2 mClipOffset;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// x, y: centre; z, w: width and height of the clipped area (zero: no clipping).
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x == value.x && mClipOffset.y == value.y)
			{
				return;
			}
			mClipOffset = value;
			if (onClipMove != null)
			{
				onClipMove(this);
			}
		}
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	// The clipped area, or the whole screen for a panel that does not clip.
	public Vector2 GetViewSize()
	{
		if (mClipRange.z > 0f && mClipRange.w > 0f)
		{
			return new Vector2(mClipRange.z, mClipRange.w);
		}
		return NGUITools.screenSize;
	}
}
