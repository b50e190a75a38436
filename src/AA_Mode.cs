/*
 * Names six anti-aliasing choices, valued zero through five in order.
 */
using UnityEngine;

public enum AA_Mode
{
    FXAA2,
    FXAA1PresetA,
    FXAA1PresetB,
    NFAA,
    SSAA,
    DLAA
}
