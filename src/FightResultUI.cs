/*
 * Controls the result screen. Attach takes prefab objects by fixed index and adds their
 * behaviours. Create, which reads those objects, sets the effect render depth, registers the coin,
 * win and firework effects in Stage.GoEffects slots 9 to 12, and starts the coin-cast coroutine.
 */
using UnityEngine;

public class FightResultUI : UIController, IUIPrefab
{

    protected GameObject Result = null;
    protected GameObject Effects = null;
    protected GameObject Effect_PlayerCastCoin = null;
    protected GameObject Effect_EnemyCastCoin = null;
    protected GameObject Effect_Win = null;
    protected GameObject Effect_Firework = null;//煙火

    private Stage _stage = null;
    private Provoke _provoke = null;
    private UI_result _uiResult;

    /// <summary>
    /// Index 0 is not read; indices 1 to 6 must match the prefab's object order, since Create uses
    /// these fields.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        Result = go[1];
        Result.AddComponent<UI_result>();

        Effects = go[2];
        Effect_PlayerCastCoin = go[3];
        Effect_PlayerCastCoin.AddComponent<Effect_Gold03>();
        Effect_EnemyCastCoin = go[4];
        Effect_EnemyCastCoin.AddComponent<Effect_Gold03>();
        Effect_Win = go[5];
        Effect_Win.AddComponent<Effect_win3_player>();
        Effect_Firework = go[6];
        Effect_Firework.AddComponent<Effect_V_001>();
    }

    protected override void Create()
    {
        // Each time the form is shown, the main title UI is shown with it.
        EventHandler.OnShowForm = OnVisible;
        Transform chid = Effects.GetComponent<Transform>();
        foreach (Transform item in chid)
        {
            SetRenderDepth set_effect = item.gameObject.AddComponent<SetRenderDepth>();
            set_effect.renderDepth = 50;
        }
        _stage = CommonObject<Stage>.Object;
        _stage.GoEffects[9] = Effect_PlayerCastCoin;
        _stage.GoEffects[10] = Effect_EnemyCastCoin;
        _stage.GoEffects[11] = Effect_Win;
        _stage.GoEffects[12] = Effect_Firework;

        _provoke = CommonObject<Provoke>.Object;

        _uiResult = this.Result.GetComponent<UI_result>();
        // The coroutine runs on this controller, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(_uiResult.ProcessCastCoin());
    }

    private void OnVisible()
    {
        UIStation.Class<MainTitleUI>().Show();
    }
}
