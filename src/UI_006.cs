/*
 * Shows loading progress. The Progress setter writes a whole-number percentage to the label and
 * the raw value to the slider, both found in Create.
 */
using System;
using UnityEngine;

/// <summary>
/// 場次中遊戲初始化進度條
/// </summary>
public class UI_006 : UIControl
{
	UILabel _content;
	UISlider _slider;

	protected override void Create ()
	{
		PrefabControl Pc;
		Transform Trans;

		Pc = transform.GetComponent<PrefabControl> ();
		Trans = Pc.CloneObject.transform;
		GetObject<UILabel> (Trans, "Label", out _content);
		GetObject<UISlider> (Trans, "Progress Bar", out _slider);
	}

	// Progress 0.0~1.0
	public float Progress
	{
		set
		{
			// The value is floored, so 0.999 shows "99%" and only 1.0 shows "100%".
			_content.text = string.Format ("{0}%", Mathf.FloorToInt (value * 100));
			_slider.value = value;
		}
	}
}
