using UnityEngine;

/// <summary>
/// Receivers of the models, weapons, animations and light particles ResourceSystem loads.
/// </summary>
public interface IRequestCharacter
{
    void Callback(GameObject prefab);
}

public interface IRequestWeapon
{
    void Callback(GameObject prefab);
}

public interface IRequestAnimation
{
    void Callback(string animationName, AnimationClip animation);
}

public interface IRequestLightParticle
{
    void Callback(string particleName, GameObject prefab);
}
