/*
 * Adds a ResourceStation to its own GameObject, then asks the ResourceSystem singleton for a
 * character, a weapon and an animation by name, with itself as requester; each callback logs and
 * clones the asset it receives.
 */
using UnityEngine;

public class ResourceSystemTest : MonoBehaviour, IRequestCharacter, IRequestWeapon, IRequestAnimation, IRequestLightParticle
{
    void Start()
    {
        gameObject.AddComponent<ResourceStation>();

        ResourceSystem.Instance.GetCharacter("a002", this);

        ResourceSystem.Instance.GetWeapon("wp_B001", this);

        ResourceSystem.Instance.GetAnimation("D_Com_atk01", this);
    }
    void IRequestCharacter.Callback(GameObject prefab)
    {
        Debug.Log("IRequestModel.ReturnModel");
        GameObject obj = Instantiate(prefab) as GameObject;
    }

    void IRequestWeapon.Callback(GameObject prefab)
    {
        Debug.Log("IRequestModel.ReturnWeapon");
        GameObject obj = Instantiate(prefab) as GameObject;
    }

    void IRequestAnimation.Callback(string animName, AnimationClip anim)
    {
        Debug.Log("IRequestModel.ReturnAnimation");
        // Cloning an AnimationClip copies the clip asset; no scene object is created.
        AnimationClip obj = Instantiate(anim) as AnimationClip;
    }

    /// <summary>
    /// Start makes no light-particle request, so this runs only if another caller registers this
    /// object for a particle.
    /// </summary>
    void IRequestLightParticle.Callback(string particleame, GameObject prefab)
    {
        Debug.Log("IRequestModel.ReturnLightParticle");
        GameObject obj = Instantiate(prefab) as GameObject;
    }
}
