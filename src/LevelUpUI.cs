/*
 * Level-up screen controller that only adds the UI_LevelUp behaviour to its prefab object.
 */
using UnityEngine;

public class LevelUpUI : UIController, IUIPrefab
{
    protected GameObject LevelUp = null;

    void IUIPrefab.Attach(GameObject[] go)
    {
        LevelUp = go[1];
        LevelUp.AddComponent<UI_LevelUp>();
    }

    protected override void Create()
    {
    }
}
