// Stand-in for NGUI's UILabel: keeps its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mSpacingX;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}
}
