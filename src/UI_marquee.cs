/*
 * Declares a UIControl subclass whose Create step does nothing.
 */
using UnityEngine;

public class UI_marquee : UIControl {

    protected override void Create()
    {
    }
}
