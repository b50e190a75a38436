/*
 * UI control whose Create step is empty, so it wires nothing itself.
 */
using UnityEngine;
using FenvoTec;

public class connection03 : UIControl
{
    protected override void Create()
    {
    }
}
