/*
 * Attaches a UI_ChallengeKeeper component to the second GameObject of the array passed to Attach.
 */
using UnityEngine;

public class ChallengeKeeperUI : UIController, IUIPrefab
{
    protected GameObject ChallengeKeeperView;

    void IUIPrefab.Attach(GameObject[] go)
    {
        ChallengeKeeperView = go[1];

        ChallengeKeeperView.AddComponent<UI_ChallengeKeeper>();
    }

    protected override void Create()
    {
    }
}
