// Stand-in for NGUI's SpringPanel: eases a panel to a target position over frames, then reports it.
using System;
using UnityEngine;

/// <summary>
/// Each frame closes 1 - e^(-strength × deltaTime) of the gap and snaps to the target within 0.1
/// units, then disables itself and calls onFinished.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[NonSerialized] public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
		{
			spring = go.AddComponent<SpringPanel>();
		}
		spring.target = pos;
		spring.strength = strength;
		spring.onFinished = null;
		spring.enabled = true;
		return spring;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		float t = 1f - (float)Math.Exp(-strength * Time.deltaTime);
		Vector3 after = before + (target - before) * t;
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
		}
		UIScrollView.MovePanel(gameObject, after - before);
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
