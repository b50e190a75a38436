/*
 * Declares a UIControl subclass whose Create step does nothing.
 */
using UnityEngine;
using Network;
using FenvoTec;

public class UI_outside : UIControl {

    protected override void Create()
    {

    }
}
