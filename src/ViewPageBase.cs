using UnityEngine;

/// <summary>
/// Plain wrapper around one view object inside a screen; subclasses look up their widgets from
/// transform in the constructor.
/// </summary>
public class ViewPageBase
{
    private readonly GameObject _view;

    public ViewPageBase(GameObject view)
    {
        _view = view;
    }

    public GameObject gameObject
    {
        get { return _view; }
    }

    public Transform transform
    {
        get { return _view.transform; }
    }

    public bool activeSelf
    {
        get { return _view.activeSelf; }
    }

    public void SetActive(bool value)
    {
        _view.SetActive(value);
    }

    protected static void GetObject<T>(Transform parent, string path, out T output) where T : Component
    {
        UIControl.GetObject(parent, path, out output);
    }

    protected static void GetObject(Transform parent, string path, out GameObject output)
    {
        UIControl.GetObject(parent, path, out output);
    }
}
