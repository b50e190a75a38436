/*
 * A UIControl subclass whose Create override does no setup.
 */
using UnityEngine;

public class Effect_lose_island : UIControl
{
    protected override void Create()
    {

    }
}
