/*
 * Adds UI_Rule_Activity_Traffic to the second prefab object; Create does nothing more.
 */
using UnityEngine;

public class TrafficRuleUI : UIController, IUIPrefab
{
    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];

        UI.AddComponent<UI_Rule_Activity_Traffic>();
    }

    protected override void Create()
    {
    }
}
