/*
 * Plain data holder that pairs an effect name string with a GameObject.
 */
using UnityEngine;

public class RecordEffect
{
    public string mEffectName;
    public GameObject mEffectObj;

    public RecordEffect() { }
}
