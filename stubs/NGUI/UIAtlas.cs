// Stand-in for NGUI's UIAtlas and UISpriteData: a material holding the texture and the sprite rectangles in it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] protected Material mMaterial;
	[SerializeField] protected List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public Texture texture
	{
		get { return mMaterial != null ? mMaterial.mainTexture : null; }
	}
}

public class UISpriteData
{
	public string name = "";
	public int x;
	public int y;
	public int width;
	public int height;

	public void SetRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}
