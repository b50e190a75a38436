// Stand-in for NGUI's UITweener and TweenScale: plays from start to end over frames, then reports once and stops.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	[NonSerialized] public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(0f);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		onFinished.Add(new EventDelegate(del));
	}

	protected void Update()
	{
		mFactor += duration > 0f ? Time.deltaTime / duration : 1f;
		if (mFactor < 1f)
		{
			OnUpdate(mFactor);
			return;
		}
		mFactor = 1f;
		OnUpdate(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	// Applies the tween at factor f (0: start, 1: end).
	protected abstract void OnUpdate(float f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = from + (to - from) * f;
	}
}
