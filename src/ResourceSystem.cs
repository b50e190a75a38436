/*
 * Loads and caches four kinds of assets by name (character models, weapons, animation clips and
 * particle prefabs) and hands them to the objects that asked for them. Each public Get method
 * registers its requester in the shared `_requests` table. It then either delivers a cached asset
 * from `ResourceStorage.Manager` at once, or flags the name and asks `ResourceStation` to read it,
 * passing an integer tag. `ResourceStation` answers through `IWWWObserver.Callback`, which routes
 * on that tag to a per-type callback. The callback loads the asset from an editor path or a
 * downloaded bundle, caches it if absent, delivers it and clears the flag.
 * `GlobalDefine.LOAD_EDITOR_ASSET` is read separately at request time and again at callback time
 * to choose between those two sources.
 */
using System.IO;
using UnityEngine;
public class ResourceSystem : IWWWObserver
{
	/// <summary>
	/// Created on first access and reused afterwards, so every caller shares one `_requests` table.
	/// </summary>
	public static ResourceSystem Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ResourceSystem();
			}
			return _instance;
		}
	}

	public void GetCharacter(string modelName, IRequestCharacter requester)
	{
		// Only the empty string is rejected here; a null name goes on to `_requests.Add`, unlike
		// `GetAnimation`, which checks both.
		if (modelName == string.Empty)
		{
			return;
		}
		// The requester is registered before the cache lookup, because both the cache hit and the
		// later callback deliver through `_requests` rather than to the requester directly.
		_requests.Add(modelName, requester);
		GameObject model;
		if (ResourceStorage.Manager.TryGetModel(modelName, out model))
		{
			ReturnModle(modelName, model);
		}
		else
		{
			if (!_requests.IsRequested(modelName))
			{
				_requests.SetRequestFlag(modelName);
			}
			// The read is issued on every cache miss, whether or not the name was already flagged.
			RequestLoadCharacter(modelName);
		}
	}

	private void RequestLoadCharacter(string bundleName)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			// For "Hero" this builds "Assets/_ART/Model/Character/Hero/Hero.fbx"; the bundle
			// branch builds "Model/Hero.unity3d". The tag 1 must match the Model case in
			// `Callback` for the answer to reach `CallbackCharacter`.
			string assetPath = "Assets/_ART/Model/Character/" + bundleName + "/" + bundleName + ".fbx";
			ResourceStation.Instance.RequestToRead(assetPath, this, 1);
		}
		else
		{
			ResourceStation.Instance.RequestToRead(ResourceType.Character, "Model/" + bundleName + ".unity3d", this, 1);
		}
	}

	private void CallbackCharacter(DownloadingProcess process)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			string assetPath = process.assetPath;
			// Stripping folder and extension from the path recovers the requested name, "Hero" in
			// the example above, which is the key the requesters were registered under.
			string text = Path.GetFileNameWithoutExtension(assetPath);
			GameObject gameObject = Resources.LoadAssetAtPath(assetPath, typeof(GameObject)) as GameObject;
			if (gameObject == null)
			{
				Debug.LogError(string.Format("{0} is null", assetPath));
			}
			else
			{
				if (!ResourceStorage.Manager.ContainsModel(text))
				{
					ResourceStorage.Manager.AddModel(text, gameObject);
				}
				ReturnModle(text, gameObject);
			}
			// The flag is cleared whether or not the asset loaded; when it is null, requesters
			// receive nothing.
			_requests.ClearRequestFlag(text);
		}
		else if (process.error != null)
		{
			CommonFunction.DebugMsg(string.Format("WWWReturn Error!!!\n{0}", process.error));
			// On a download error, or a missing bundle below, the bundle is unloaded with true,
			// nothing is delivered and the request flag stays set.
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else if (process.assetBundle == null)
		{
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else
		{
			// The bundle's file name, "Hero" from "Model/Hero.unity3d", is both the asset name
			// loaded from the bundle and the cache and request key.
			string text2 = Path.GetFileNameWithoutExtension(process.url);
			GameObject gameObject2 = process.assetBundle.Load(text2, typeof(GameObject)) as GameObject;
			if (!ResourceStorage.Manager.ContainsModel(text2))
			{
				ResourceStorage.Manager.AddModel(text2, gameObject2);
			}
			ReturnModle(text2, gameObject2);
			_requests.ClearRequestFlag(text2);
			// The bundle is released with false here, after the model has been loaded and cached,
			// in contrast to true on the failure paths.
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, false);
		}
	}

	/// <summary>
	/// Every character delivery, from the cache or a callback, goes through here to the requesters
	/// registered under the name.
	/// </summary>
	private void ReturnModle(string modleName, GameObject modle)
	{
		_requests.ReturnCharacter(modleName, modle);
	}

	public void GetWeapon(string weaponName, IRequestWeapon requester)
	{
		if (weaponName == string.Empty)
		{
			return;
		}
		_requests.Add(weaponName, requester);
		GameObject weapon;
		if (ResourceStorage.Manager.TryGetWeapon(weaponName, out weapon))
		{
			ReturnWeapon(weaponName, weapon);
		}
		else
		{
			if (!_requests.IsRequested(weaponName))
			{
				_requests.SetRequestFlag(weaponName);
			}
			RequestLoadWeapon(weaponName);
		}
	}

	private void RequestLoadWeapon(string bundleName)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			// Weapons sit directly under the Weapon folder with no per-name subfolder, for example
			// "Assets/_ART/Model/Weapon/Sword.fbx". Tag 2 routes the answer to `CallbackWeapon`.
			string assetPath = "Assets/_ART/Model/Weapon/" + bundleName + ".fbx";
			ResourceStation.Instance.RequestToRead(assetPath, this, 2);
		}
		else
		{
			ResourceStation.Instance.RequestToRead(ResourceType.Weapon, "Weapon/" + bundleName + ".unity3d", this, 2);
		}
	}

	private void CallbackWeapon(DownloadingProcess process)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			string assetPath = process.assetPath;
			string text = Path.GetFileNameWithoutExtension(assetPath);
			GameObject gameObject = Resources.LoadAssetAtPath(assetPath, typeof(GameObject)) as GameObject;
			if (gameObject == null)
			{
				Debug.LogError(string.Format("{0} is null", assetPath));
			}
			else
			{
				if (!ResourceStorage.Manager.ContainsWeapon(text))
				{
					ResourceStorage.Manager.AddWeapon(text, gameObject);
				}
				ReturnWeapon(text, gameObject);
			}
			_requests.ClearRequestFlag(text);
		}
		else if (process.error != null)
		{
			CommonFunction.DebugMsg(string.Format("WWWReturn Error!!!\n{0}", process.error));
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else if (process.assetBundle == null)
		{
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else
		{
			string text2 = Path.GetFileNameWithoutExtension(process.url);
			GameObject gameObject2 = process.assetBundle.Load(text2, typeof(GameObject)) as GameObject;
			// The bundle branch caches and delivers an instantiated copy rather than the loaded
			// asset; the editor branch above stores the asset itself.
			gameObject2 = (Object.Instantiate(gameObject2) as GameObject);
			if (!ResourceStorage.Manager.ContainsWeapon(text2))
			{
				ResourceStorage.Manager.AddWeapon(text2, gameObject2);
			}
			ReturnWeapon(text2, gameObject2);
			_requests.ClearRequestFlag(text2);
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, false);
		}
	}

	private void ReturnWeapon(string weaponName, GameObject weapon)
	{
		_requests.ReturnWeapon(weaponName, weapon);
	}

	public void GetAnimation(string animationName, IRequestAnimation requester)
	{
		// Animations reject both null and empty names.
		if (string.IsNullOrEmpty(animationName))
		{
			return;
		}
		_requests.Add(animationName, requester);
		AnimationClip anim;
		if (ResourceStorage.Manager.TryGetAnimation(animationName, out anim))
		{
			ReturnAnim(animationName, anim);
		}
		else
		{
			if (!_requests.IsRequested(animationName))
			{
				_requests.SetRequestFlag(animationName);
			}
			RequestLoadAnimation(animationName);
		}
	}

	private void RequestLoadAnimation(string bundleName)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			// The part before the first underscore picks the subfolder. "Hero_run" gives
			// "Assets/_ART/Model/Animation/Hero/Hero_run.fbx"; a name with no underscore uses the
			// whole name as the folder.
			string[] array = bundleName.Split(new char[]
			{
				'_'
			});
			string text = array[0] + "/";
			string assetPath = "Assets/_ART/Model/Animation/" + text + bundleName + ".fbx";
			// Tag 0 routes the answer to `CallbackAnimation`.
			ResourceStation.Instance.RequestToRead(assetPath, this, 0);
		}
		else
		{
			ResourceStation.Instance.RequestToRead(ResourceType.Animation, "Animation/" + bundleName + ".unity3d", this, 0);
		}
	}

	private void CallbackAnimation(DownloadingProcess process)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			string assetPath = process.assetPath;
			string text = Path.GetFileNameWithoutExtension(assetPath);
			AnimationClip animationClip = Resources.LoadAssetAtPath(assetPath, typeof(AnimationClip)) as AnimationClip;
			if (animationClip == null)
			{
				Debug.LogError(string.Format("{0} is null", assetPath));
			}
			else
			{
				if (!ResourceStorage.Manager.ContainsAnimation(text))
				{
					ResourceStorage.Manager.AddAnimation(text, animationClip);
				}
				ReturnAnim(text, animationClip);
			}
			_requests.ClearRequestFlag(text);
		}
		else if (process.error != null)
		{
			CommonFunction.DebugMsg(string.Format("WWWReturn Error!!!\n{0}", process.error));
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else if (process.assetBundle == null)
		{
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else
		{
			string text2 = Path.GetFileNameWithoutExtension(process.url);
			AnimationClip animationClip2 = process.assetBundle.Load(text2, typeof(AnimationClip)) as AnimationClip;
			if (!ResourceStorage.Manager.ContainsAnimation(text2))
			{
				ResourceStorage.Manager.AddAnimation(text2, animationClip2);
			}
			ReturnAnim(text2, animationClip2);
			// Unlike the character and weapon branches, no `UnloadAssetBundle` call follows a
			// successful animation load.
			_requests.ClearRequestFlag(text2);
		}
	}

	private void ReturnAnim(string animationName, AnimationClip anim)
	{
		_requests.ReturnAnimation(animationName, anim);
	}

	public void GetLightParticle(string lightName, IRequestLightParticle requester)
	{
		if (lightName == string.Empty)
		{
			return;
		}
		_requests.Add(lightName, requester);
		GameObject light;
		if (ResourceStorage.Manager.TryGetLightParticle(lightName, out light))
		{
			ReturnLightParticle(lightName, light);
		}
		else
		{
			if (!_requests.IsRequested(lightName))
			{
				_requests.SetRequestFlag(lightName);
			}
			RequestLoadLightParticle(lightName);
		}
	}

	private void RequestLoadLightParticle(string bundleName)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			// Particles load a prefab, not an fbx, in editor mode, for example
			// "Assets/_ART/Particle/Prefabs/Glow.prefab". Tag 3 routes the answer to
			// `CallbackLightParticle`.
			string assetPath = "Assets/_ART/Particle/Prefabs/" + bundleName + ".prefab";
			ResourceStation.Instance.RequestToRead(assetPath, this, 3);
		}
		else
		{
			ResourceStation.Instance.RequestToRead(ResourceType.Particle, "Particle/" + bundleName + ".unity3d", this, 3);
		}
	}

	private void CallbackLightParticle(DownloadingProcess process)
	{
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			string assetPath = process.assetPath;
			string text = Path.GetFileNameWithoutExtension(assetPath);
			GameObject gameObject = Resources.LoadAssetAtPath(assetPath, typeof(GameObject)) as GameObject;
			if (gameObject == null)
			{
				Debug.LogError(string.Format("{0} is null", assetPath));
			}
			else
			{
				if (!ResourceStorage.Manager.ContainsLightParticle(text))
				{
					ResourceStorage.Manager.AddLightParticle(text, gameObject);
				}
				ReturnLightParticle(text, gameObject);
			}
			_requests.ClearRequestFlag(text);
		}
		else if (process.error != null)
		{
			CommonFunction.DebugMsg(string.Format("WWWReturn Error!!!\n{0}", process.error));
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else if (process.assetBundle == null)
		{
			TCommon.UnloadAssetBundle(process.www, process.assetBundle, true);
		}
		else
		{
			string text2 = Path.GetFileNameWithoutExtension(process.url);
			GameObject gameObject2 = process.assetBundle.Load(text2, typeof(GameObject)) as GameObject;
			if (!ResourceStorage.Manager.ContainsLightParticle(text2))
			{
				ResourceStorage.Manager.AddLightParticle(text2, gameObject2);
			}
			ReturnLightParticle(text2, gameObject2);
			// As with animations, the bundle is not unloaded after a successful particle load.
			_requests.ClearRequestFlag(text2);
		}
	}

	private void ReturnLightParticle(string lightName, GameObject light)
	{
		_requests.ReturnLightParticle(lightName, light);
	}

	void IWWWObserver.Callback(DownloadingProcess process, int tag)
	{
		// The tag is the integer each `RequestLoad` method passed to `RequestToRead`. A tag
		// matching none of the four cases is ignored, so that process's requesters are never
		// answered.
		switch ((ResourceStorageType)tag)
		{
		case ResourceStorageType.Animation:
			CallbackAnimation(process);
			break;
		case ResourceStorageType.Model:
			CallbackCharacter(process);
			break;
		case ResourceStorageType.Weapon:
			CallbackWeapon(process);
			break;
		case ResourceStorageType.LightParticle:
			CallbackLightParticle(process);
			break;
		}
	}

	private static ResourceSystem _instance;

	/// <summary>
	/// Holds the registered requesters and the per-name in-flight flags, shared by all four asset
	/// kinds and keyed only by name.
	/// </summary>
	private ResourceRequest _requests = new ResourceRequest();
}
