using UnityEngine;

/// <summary>
/// Draw order of an effect object against the NGUI panels (higher draws on top); the value is
/// kept for the renderer, which this build does not draw.
/// </summary>
public class SetRenderDepth : MonoBehaviour
{
    public int renderDepth;
}
