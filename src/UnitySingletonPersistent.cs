/*
 * Gives each component type T one persistent instance. Instance returns the stored one, else finds
 * one in the scene, else adds T to App.goViews. Awake marks the object to survive scene loads, and
 * extra copies destroy their own object.
 */
using UnityEngine;

public class UnitySingletonPersistent<T> : MonoBehaviour where T : Component
{
    protected static T _instance;
    protected static bool _applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                if (_applicationIsQuitting)
                {
                    return null;
                }
                _instance = FindObjectOfType(typeof(T)) as T;

                if (_instance == null)
                {
                    var app = App.goViews;
                    _instance = app.AddComponent<T>();
                }
            }

            return _instance;
        }
    }

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (_instance == null)
        {
            _instance = this as T;
        }
        else if (_instance != this as T)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        // After any instance of this T is destroyed, Instance returns null whenever none is
        // stored, instead of finding or creating one.
        _applicationIsQuitting = true;
    }
}
