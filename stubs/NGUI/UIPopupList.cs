// Stand-in for NGUI's UIPopupList: its items and the selected one, shown on its label.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	[SerializeField] protected string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = value;
			}
		}
	}
}
