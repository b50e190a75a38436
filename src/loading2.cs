/*
 * UI control whose Create step is empty, so it wires nothing itself.
 */
using UnityEngine;

public class loading2 : UIControl
{

    protected override void Create()
    {
    }
}
