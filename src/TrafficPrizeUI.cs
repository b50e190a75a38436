/*
 * Attaches UI_Reward_Traffic to the second prefab object; Create needs no further setup.
 */
using UnityEngine;

public class TrafficPrizeUI : UIController, IUIPrefab
{
    protected GameObject UI;

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];

        UI.AddComponent<UI_Reward_Traffic>();
    }

    protected override void Create()
    {
    }
}
