/*
 * Gives each class T one shared instance through static members that forward to ObjectInstance;
 * assigning null to Object is ignored.
 */
using System;

public class CommonObject<T> where T : class
{
    /// <summary>
    /// 取得物件
    /// </summary>
    public static T Object
    {
        get
        {
            return ObjectInstance.Object<T>();
        }
        set
        {
            ObjectInstance.SetObject<T>(value);
        }
    }

    public static bool Exists()
    {
        return ObjectInstance.Exists<T>();
    }
}
