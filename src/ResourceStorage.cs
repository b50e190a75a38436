/*
 * A lazily created, program-wide cache of loaded assets, kept in four name-keyed dictionaries for
 * models, weapons, animation clips and light particles. Each kind has the same three operations:
 * look up, add and test.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceStorage
{
	private static ResourceStorage _manager;

    public static ResourceStorage Manager
	{
		get
		{
			if (_manager == null)
			{
				_manager = new ResourceStorage();
			}
			return _manager;
		}
    }

    /// <summary>
    /// Names are compared case-sensitively by the default string comparer.
    /// </summary>
    private Dictionary<string, GameObject> _allModle = new Dictionary<string, GameObject>();
    public bool TryGetModel(string modelName, out GameObject asset)
    {
        return _allModle.TryGetValue(modelName, out asset);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException for a name already stored, so callers check
    /// ContainsModel first; the same holds for the other three Add methods.
    /// </summary>
    public void AddModel(string modelName, GameObject asset)
    {
        _allModle.Add(modelName, asset);
    }

    public bool ContainsModel(string modelName)
    {
        return _allModle.ContainsKey(modelName);
    }


    private Dictionary<string, GameObject> _allWeapon = new Dictionary<string, GameObject>();
    /// <summary>
    /// Returns false, with asset set to null, when the name is absent.
    /// </summary>
    public bool TryGetWeapon(string weaponName, out GameObject asset)
    {
        return _allWeapon.TryGetValue(weaponName, out asset);
    }

    public void AddWeapon(string weaponName, GameObject asset)
    {
        _allWeapon.Add(weaponName, asset);
    }

    public bool ContainsWeapon(string weaponName)
    {
        return _allWeapon.ContainsKey(weaponName);
    }


    /// <summary>
    /// Animation clips are kept apart from GameObjects, so the same name can appear both as a model
    /// and as an animation.
    /// </summary>
    private Dictionary<string, AnimationClip> _allAnimation = new Dictionary<string, AnimationClip>();
    public bool TryGetAnimation(string animationName, out AnimationClip asset)
    {
        return _allAnimation.TryGetValue(animationName, out asset);
    }

    public void AddAnimation(string animationName, AnimationClip asset)
    {
        _allAnimation.Add(animationName, asset);
    }

    public bool ContainsAnimation(string animationName)
    {
        return _allAnimation.ContainsKey(animationName);
    }


    private Dictionary<string, GameObject> _allLightParticle = new Dictionary<string, GameObject>();
    public bool TryGetLightParticle(string particleName, out GameObject asset)
    {
        return _allLightParticle.TryGetValue(particleName, out asset);
    }

    public void AddLightParticle(string particleName, GameObject asset)
    {
        _allLightParticle.Add(particleName, asset);
    }

    public bool ContainsLightParticle(string particleName)
    {
        return _allLightParticle.ContainsKey(particleName);
    }
}
