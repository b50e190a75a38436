/*
 * Loads notify prefabs, grouped into asset bundles, and hands each one to whoever asked for it by
 * name. GetNotify turns a name such as "Gift_01" into the bundle key "Gift_NotifyData" and queues
 * the requester under that key. It then answers at once from the cache, or starts a download for
 * that key if none is running. A download finishes in the IWWWObserver callback or, in editor
 * mode, in a coroutine. Both store the bundle's GameObjects by name and call ReturnNotify, which
 * answers the queued requesters and then drops the queue for that key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NotifyResource : UnitySingletonPersistent<NotifyResource>, IWWWObserver
{
	/// <summary>
	/// Cache mapping a bundle key to its GameObjects, keyed by object name; this class adds entries
	/// but never removes them.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> _allWWW = new Dictionary<string, Dictionary<string, object>>();

	private Dictionary<string, List<ReqNotify>> _requesters = new Dictionary<string, List<ReqNotify>>();

	/// <summary>
	/// Bundle keys that have a load running, so repeated requests start only one download.
	/// </summary>
	private List<string> _downloaing = new List<string>();

	void IWWWObserver.Callback(DownloadingProcess process, int tag)
	{
		// On error or a missing bundle the name leaves _downloaing too, so a later GetNotify asks
		// for it again; the queued callers stay queued until then.
		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(process.url);
		_downloaing.Remove(fileNameWithoutExtension);
		if (process.error != null)
		{
			CommonFunction.DebugMsg($"WWWReturn Error!!!\n{process.error}");
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, isUloadImmediate: true);
			return;
		}
		if (process.assetBundle == null)
		{
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, isUloadImmediate: true);
			return;
		}
		object[] array = process.assetBundle.LoadAll();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		object[] array2 = array;
		foreach (object obj in array2)
		{
			if (obj is GameObject)
			{
				GameObject gameObject = obj as GameObject;
				// Dictionary.Add throws if two GameObjects in one bundle share a name.
				dictionary.Add(gameObject.name, obj);
			}
		}
		if (!_allWWW.ContainsKey(fileNameWithoutExtension))
		{
			_allWWW.Add(fileNameWithoutExtension, dictionary);
		}
		ReturnNotify(fileNameWithoutExtension, dictionary);
	}

	public void GetNotify(string notifyName, NotifyRequester requester)
	{
		// A name that is empty, has no underscore, or starts with one (IndexOf gives -1 or 0) is
		// ignored.
		if (!(notifyName == string.Empty))
		{
			int num = notifyName.IndexOf("_");
			if (num > 0)
			{
				string text = notifyName.Remove(num) + "_NotifyData";
				if (_requesters.ContainsKey(text))
				{
					List<ReqNotify> value = new List<ReqNotify>();
					ReqNotify item = default(ReqNotify);
					item.notifyName = notifyName;
					item.requester = requester;
					// An entry equal to one already queued is not added twice.
					if (_requesters.TryGetValue(text, out value) && !value.Contains(item))
					{
						value.Add(item);
					}
				}
				else
				{
					List<ReqNotify> list = new List<ReqNotify>();
					ReqNotify item2 = default(ReqNotify);
					item2.notifyName = notifyName;
					item2.requester = requester;
					list.Add(item2);
					_requesters.Add(text, list);
				}
				// A cached bundle is answered right away, and that also clears the queue for this
				// key.
				if (_allWWW.TryGetValue(text, out Dictionary<string, object> value2))
				{
					ReturnNotify(text, value2);
				}
				else if (!_downloaing.Contains(text))
				{
					RequestLoadNotify(text);
					_downloaing.Add(text);
				}
			}
		}
	}

	private void RequestLoadNotify(string bundleName)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			StartCoroutine(RunEditorToRequestToRead(bundleName));
		}
		else
		{
			// The result comes back through IWWWObserver.Callback on this object.
			ResourceStation.Instance.RequestToRead(ResourceType.NoitfyData, "Notify/" + bundleName + ".unity3d", this);
		}
	}

	/// <summary>
	/// Editor path: reads the bundle file straight from the project's Android bundle folder with
	/// WWW instead of going through ResourceStation.
	/// </summary>
	private IEnumerator RunEditorToRequestToRead(string bundleName)
	{
		if (!_allWWW.ContainsKey(bundleName))
		{
			string assetPath = "file:///" + GlobalPath.ProjectPath + "AssetBundle/Android/Notify/" + bundleName + ".unity3d";
			WWW www = new WWW(assetPath);
			while (!www.isDone)
			{
				yield return www;
			}
			if (www.error != null)
			{
				UnityEngine.Debug.LogError($"{assetPath} is null, fail : {bundleName}");
				yield break;
			}
			object[] objs = www.assetBundle.LoadAll();
			Dictionary<string, object> olist = new Dictionary<string, object>();
			object[] array = objs;
			foreach (object obj in array)
			{
				if (obj is GameObject)
				{
					GameObject notify = obj as GameObject;
					olist.Add(notify.name, obj);
				}
			}
			if (!_allWWW.ContainsKey(bundleName))
			{
				_allWWW.Add(bundleName, olist);
			}
			else
			{
				_allWWW[bundleName] = null;
				_allWWW[bundleName] = olist;
			}
			_downloaing.Remove(bundleName);
			ReturnNotify(bundleName, olist);
		}
	}

	private void ReturnNotify(string bundleName, Dictionary<string, object> Notifys)
	{
		if (_requesters.ContainsKey(bundleName))
		{
			List<string> list = new List<string>();
			// The loop stops at the one matching key. Requesters whose notify name is not in the
			// bundle get no call, but they are still removed below.
			foreach (string key in _requesters.Keys)
			{
				if (bundleName != key)
				{
					continue;
				}
				foreach (ReqNotify item in _requesters[bundleName])
				{
					if (Notifys.ContainsKey(item.notifyName))
					{
						object notify = Notifys[item.notifyName];
						item.requester.ReturnNotify(item.notifyName, notify);
					}
				}
				break;
			}
			_requesters.Remove(bundleName);
		}
	}
}
