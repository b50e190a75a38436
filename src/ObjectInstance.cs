/*
 * Keeps at most one object per type in a static dictionary, creating it on first request and
 * calling the IObjectInstance InitInstance and UnloadInstance hooks when objects are created and
 * removed.
 */
using System;
using System.Collections.Generic;

public class ObjectInstance
{
    private static Dictionary<Type, System.Object> _objects = new Dictionary<Type, System.Object>();

    /// <summary>
    /// 取得物件(單例模式)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T Object<T>() where T : class
    {
        object value;
        // A stale null entry is removed first, because Dictionary.Add below throws on an existing
        // key.
        if (_objects.TryGetValue(typeof(T), out value) && value == null)
        {
            _objects.Remove(typeof(T));
        }

        if (value == null)
        {
            // Needs a public parameterless constructor; Activator.CreateInstance throws otherwise.
            value = Activator.CreateInstance(typeof(T));
            _objects.Add(typeof(T), value);

            IObjectInstance obj = value as IObjectInstance;
            if (obj != null)
            {
                obj.InitInstance();
            }
        }

        return value as T;
    }

    /// <summary>
    /// 設定該類型的物件(單例模式)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="targetObject"></param>
    public static void SetObject<T>(T targetObject) where T : class
    {
        if (targetObject == null)
        {
            return;
        }

        object value;
        // Replacing an entry does not call UnloadInstance on the old object, and an object set
        // here never gets InitInstance.
        if (_objects.TryGetValue(typeof(T), out value))
        {
            _objects.Remove(typeof(T));
        }

        // Keyed by the static T, so an object set as a base type is found only through that base
        // type.
        _objects.Add(typeof(T), targetObject);
    }

    public static void Remove<T>()
    {
        if (_objects.ContainsKey(typeof(T)) == true)
        {
            IObjectInstance obj = _objects[typeof(T)] as IObjectInstance;
            if (obj != null)
            {
                obj.UnloadInstance();
            }

            _objects.Remove(typeof(T));
        }
    }

    public static void Remove()
    {
        foreach (var item in _objects.Values)
        {
            IObjectInstance obj = item as IObjectInstance;

            if (obj != null)
            {
                obj.UnloadInstance();
            }
        }

        _objects.Clear();
    }

    public static bool Exists<T>()
    {
        return _objects.ContainsKey(typeof(T));
    }
}
