// Stand-in for NGUI's NGUITools: the helpers the project calls.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null)
		{
			Object.DestroyImmediate(obj);
		}
	}

	// A new child of parent, at its origin and on its layer, named after T and carrying T.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go.AddComponent<T>();
	}

	// Plays the clip once on a shared audio source, made on first use.
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null)
		{
			return null;
		}
		if (mSource == null)
		{
			mSource = new GameObject("NGUITools Sound").AddComponent<AudioSource>();
		}
		mSource.PlayOneShot(clip, volume);
		return mSource;
	}
}
