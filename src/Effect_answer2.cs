/*
 * A UIControl subclass that TrafficFightUI adds to its answer effect object.
 */
using UnityEngine;

public class Effect_answer2 : UIControl
{
    protected override void Create()
    {

    }
}
