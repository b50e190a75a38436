/*
 * Holds a list of strings in a ScriptableObject; the bytes property gets and sets that same list
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

#region ListAsset
public class ListAsset : ScriptableObject
{
    //文字檔之資料
    private List<string> _list;

    public List<string> bytes
    {
        get
        {
            return _list;
        }
        set
        {
            _list = value;
        }
    }
}
#endregion
