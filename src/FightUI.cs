/*
 * Controls the battle screen: Attach binds prefab objects by index, and Create registers the win
 * and lose effects in Stage.GoEffects slots 6 to 8, initialises the fight view and sets each
 * effect child to render depth 50.
 */
using UnityEngine;

public class FightUI : UIController, IUIPrefab
{
    private UI_fight _FightView;

    private Stage _stage = null;
    private Fight _fight = null;

    protected GameObject Fight = null;
    protected GameObject Effect = null;
    protected GameObject Effect_lose = null;
    protected GameObject Effect_lose_enemy = null;
    protected GameObject Effect_win = null;


    void IUIPrefab.Attach(GameObject[] go)
    {
        Fight = go[1];
        Fight.AddComponent<UI_fight>();

        Effect = go[2];
        Effect_lose = go[3];
        Effect_lose.AddComponent<Effect_lose_Slow2>();
        Effect_lose_enemy = go[4];
        Effect_lose_enemy.AddComponent<Effect_lose_enemy>();
        Effect_win = go[5];
        Effect_win.AddComponent<Effect_win2_Slow2>();
    }

    protected override void Create()
    {
        _stage = CommonObject<Stage>.Object;
        _fight = CommonObject<Fight>.Object;

        _stage.GoEffects[6] = Effect_win;
        _stage.GoEffects[7] = Effect_lose;
        _stage.GoEffects[8] = Effect_lose_enemy;

        _FightView = Fight.GetComponent<UI_fight>();
        // FightInit runs on the UI_fight component that Attach added to the same object.
        _FightView.FightInit();

        Transform chid = Effect.GetComponent<Transform>();

        foreach (Transform item in chid)
        {
            SetRenderDepth set_effect = item.gameObject.AddComponent<SetRenderDepth>();
            set_effect.renderDepth = 50;
        }
        EventHandler.OnShowForm = OnVisible;
    }

    /// <summary>
    /// Runs on each show of the form and starts Fight's answer coroutine on this controller.
    /// </summary>
    private void OnVisible()
    {
        StartCoroutine(_fight.EnterAnswer());
    }
}
