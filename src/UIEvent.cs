using System;
using UnityEngine;

/// <summary>
/// Handlers of one screen: shown and hidden, and the NGUI events UIStation routes to the screen
/// that owns the touched object. A struct, so a screen sets its fields without creating it.
/// </summary>
public struct UIEvent
{
    public Action OnShowForm;
    public Action OnHideForm;

    public Action<GameObject> OnClick;
    public Action<GameObject> OnDoubleClick;
    public Action<GameObject, bool> OnHover;
    public Action<GameObject, bool> OnPress;
    public Action<GameObject, bool> OnSelect;
    public Action<GameObject, bool> OnTooltip;
    public Action<GameObject, float> OnScroll;
    public Action<GameObject, Vector2> OnDrag;
    public Action<GameObject, GameObject> OnDrop;
    public Action<GameObject, KeyCode> OnKey;
}
