using UnityEngine;

/// <summary>
/// A screen or view that binds its prefab's objects, given in pre-order with the root at 0.
/// </summary>
public interface IUIPrefab
{
    void Attach(GameObject[] go);
}
