using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Shortcuts for finding children, wiring buttons and small value conversions.
/// </summary>
public static class Extension
{
    /// <summary> Child at a slash path under the component's transform, or null. </summary>
    public static Transform FindChild(this Component component, string path)
    {
        return component.transform.Find(path);
    }

    public static Transform FindChild(this GameObject go, string path)
    {
        return go.transform.Find(path);
    }

    /// <summary> Component T on the child at path, or null when the child is missing. </summary>
    public static T GetComponent<T>(this GameObject go, string path) where T : Component
    {
        Transform child = go.transform.Find(path);
        return child ? child.GetComponent<T>() : null;
    }

    /// <summary>
    /// Sets the click handler of the child at path and returns the child's button.
    /// </summary>
    public static UIButton RegisterBtn(this GameObject go, string path, UIEventListener.VoidDelegate onClick)
    {
        Transform child = go.transform.Find(path);
        if (!child)
        {
            CommonFunction.DebugError(string.Format("找不到按鈕：{0}/{1}", go.name, path));
            return null;
        }
        UIEventListener.Get(child.gameObject).onClick = onClick;
        return child.GetComponent<UIButton>();
    }

    public static T AddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.AddComponent<T>();
    }

    public static void LocalPostion(this GameObject go, Vector3 position)
    {
        go.transform.localPosition = position;
    }

    /// <summary>
    /// Moves an existing object under parent with an identity local transform and the parent's
    /// layer. Nothing is created.
    /// </summary>
    public static void AddChild(this GameObject parent, GameObject child)
    {
        Transform t = child.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        t.localScale = Vector3.one;
        child.layer = parent.layer;
    }

    /// <summary> "mm:ss", or "hh:mm:ss" from one hour up. </summary>
    public static string SecondToString(this ushort seconds)
    {
        int hours = seconds / 3600;
        int minutes = seconds / 60 % 60;
        int rest = seconds % 60;
        if (hours > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, rest);
        }
        return string.Format("{0:00}:{1:00}", minutes, rest);
    }

    /// <summary> Whether bit number bit (0 = lowest) is set. </summary>
    public static bool GetBit(this byte value, byte bit)
    {
        return ((value >> bit) & 1) != 0;
    }

    /// <summary> MD5 of the bytes as lowercase hex. </summary>
    public static string ToMD5(this byte[] data)
    {
        byte[] hash = MD5.HashData(data);
        StringBuilder text = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            text.Append(b.ToString("x2"));
        }
        return text.ToString();
    }
}
