using UnityEngine;

/// <summary>
/// One item view of a GUIViewContainer; setting Data redraws it.
/// </summary>
public class GUIView<T> : MonoBehaviour
{
    protected GUIViewContainer<T> _container;
    protected T _data;

    public GUIViewContainer<T> Container
    {
        set { _container = value; }
    }

    public T Data
    {
        set
        {
            _data = value;
            Refresh();
        }
    }

    public bool Visible
    {
        set { gameObject.SetActive(value); }
    }

    /// <summary> A copy of this view beside it, under the same parent. </summary>
    public GUIView<T> Clone()
    {
        GameObject copy = Object.Instantiate(gameObject) as GameObject;
        copy.transform.parent = transform.parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localScale = transform.localScale;
        return copy.GetComponent<GUIView<T>>();
    }

    protected virtual void Refresh()
    {
    }
}
