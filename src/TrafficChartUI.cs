/*
 * Adds UI_newCharts_Traffic to the second prefab object and exposes an UpdateUI callback slot,
 * which TrafficChart invokes.
 */
using System;
using UnityEngine;

public class TrafficChartUI : UIController, IUIPrefab
{
    public Action UpdateUI = null;

    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];

        UI.AddComponent<UI_newCharts_Traffic>();
    }

    protected override void Create()
    {
    }
}
