/*
 * Finds the first TAttribute placed on an enum member. It returns false, leaving the out value at
 * its default, when the member or the attribute is absent.
 */
using System;
using System.Reflection;

public class CommonAttribute : Attribute
{
    public CommonAttribute() : base() { }
    public static bool GetAttribute<TAttribute>(Enum value, out TAttribute vAttr)
    {
        vAttr = default(TAttribute);
        Type enumType = value.GetType();
        // GetField returns null when the value has no single named member, such as an undefined
        // number or a combined flags value.
        FieldInfo field = enumType.GetField(value.ToString());
        if (field != null)
        {
            TAttribute[] attrsArray = field.GetCustomAttributes(typeof(TAttribute), false) as TAttribute[];
            if (attrsArray != null && attrsArray.Length>0)
            {
                vAttr = attrsArray[0];
                return true;
            }
        }
        return false;
    }
}
