/*
 * UI control whose Create step is empty, so it wires nothing itself.
 */
using UnityEngine;
using FenvoTec;

public class connection01 : UIControl
{
    protected override void Create()
    {
    }
}
