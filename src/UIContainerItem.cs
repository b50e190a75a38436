/*
 * Base for UI container items: setting Data stores the object and runs the subclass's Refresh,
 * Delegates stores callbacks for subclasses, and the static GetObject helpers pass child lookups
 * under a parent Transform to UIControl.GetObject.
 */
using System;
using UnityEngine;

public abstract class UIContainerItem : MonoBehaviour
{
	protected object _data;

	protected System.Delegate[] _delegates;

	public object Data
	{
		get
		{
			return _data;
		}
		set
		{
			// Every assignment calls Refresh, even when the value is unchanged.
			_data = value;
			Refresh();
		}
	}

	/// <summary>
	/// Write-only; setting it runs no callback.
	/// </summary>
	public System.Delegate[] Delegates
	{
		set
		{
			_delegates = value;
		}
	}

	protected abstract void Awake();

	public abstract void DelegateProcess();

	protected abstract void Refresh();

	protected static void GetObject<T>(Transform parent, string path, out T output) where T : Component
	{
		UIControl.GetObject(parent, path, out output);
	}

	protected static void GetObject(Transform parent, string path, out GameObject output)
	{
		UIControl.GetObject(parent, path, out output);
	}
}
