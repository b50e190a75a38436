// Stand-in for NGUI's UISprite: keeps its atlas, sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
