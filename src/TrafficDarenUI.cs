/*
 * Adds UI_Daren_Traffic to the second prefab object and exposes an UpdateItem callback slot for
 * other code to assign.
 */
using System;
using UnityEngine;

public class TrafficDarenUI : UIController, IUIPrefab
{
    public Action UpdateItem = null;

    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];

        UI.AddComponent<UI_Daren_Traffic>();
    }

    protected override void Create()
    {
    }
}
