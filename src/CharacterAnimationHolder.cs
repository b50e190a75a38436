/*
 * Keeps a list of animation clips in a ScriptableObject asset and looks clips up by exact name,
 * returning the first match in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimationHolder : ScriptableObject
{
	public List<AnimationClip> content;

	public bool HasClip(string name)
	{
		if (content == null || string.IsNullOrEmpty(name))
		{
			return false;
		}
		foreach (AnimationClip item in content)
		{
			if (item.name == name)
			{
				return true;
			}
		}
		return false;
	}

	public AnimationClip Clip(string name)
	{
		if (content == null || string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (AnimationClip item in content)
		{
			if (item.name == name)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Destroying the holder also destroys every clip in content, including asset clips, so
	/// anything else using those clips loses them.
	/// </summary>
	private void OnDestroy()
	{
		if (content != null)
		{
			foreach (AnimationClip item in content)
			{
				UnityEngine.Object.DestroyImmediate(item, allowDestroyingAssets: true);
			}
		}
	}
}
