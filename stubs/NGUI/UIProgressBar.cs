// Stand-in for NGUI's UIProgressBar, UIScrollBar and UISlider: a value from 0 to 1 that reports its changes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI, changing value redraws no bar and sets no UIProgressBar.current.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	[NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue;
	[SerializeField] protected float mAlpha = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : UIProgressBar
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}
