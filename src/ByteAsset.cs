/*
 * Wraps a byte array in a ScriptableObject instance; the property reads and writes the field
 * directly.
 */
using UnityEngine;

#region ByteAsset
public class ByteAsset : ScriptableObject
{
    private byte[] _bytes;

    public byte[] bytes
    {
        get
        {
            return _bytes;
        }
        set
        {
            _bytes = value;
        }
    }
}
#endregion
