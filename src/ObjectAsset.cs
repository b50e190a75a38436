/*
 * Stores one value of any type T in a ScriptableObject, exposed through a plain get/set property.
 */
using UnityEngine;

#region ObjectAsset
public class ObjectAsset<T> : ScriptableObject
{

    private T _data;

    public T data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }
}
#endregion
