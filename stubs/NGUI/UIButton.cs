// Stand-in for NGUI's UIButton: an enabled flag that switches its collider, the sprite it shows, and its onClick list run on a click.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[NonSerialized] public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] protected bool mIsEnabled = true;
	[SerializeField] protected string mNormalSprite;
	[SerializeField] protected string mHoverSprite;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			// As in NGUI, the collider goes with it, so a disabled button takes no press or click (UICamera.Tap).
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}

	// The sprite shown at rest: the UISprite on the button's object takes it at once.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	// Shown only while a pointer hovers, which never happens here.
	public string hoverSprite
	{
		get { return mHoverSprite; }
		set { mHoverSprite = value; }
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
