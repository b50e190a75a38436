/*
 * A UIControl subclass with an empty Create override.
 */
using UnityEngine;

public class Effect_win2 : UIControl
{
    protected override void Create()
    {

    }
}
