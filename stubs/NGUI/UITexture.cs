// Stand-in for NGUI's UITexture: keeps the texture it shows.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	protected virtual void Awake()
	{
	}

	protected void Start()
	{
		OnStart();
	}

	protected virtual void OnStart()
	{
	}
}
