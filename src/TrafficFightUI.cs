/*
 * Hosts the traffic fight screen. Attach adds components to the UI object and to the effect
 * objects in the prefab array. Awake registers this controller as DarenFight.FightUI. Create puts
 * the effect objects into Stage's effect slots, raises the render depth of the effect container's
 * children and hooks the show event. Each time the form is shown, DarenFight.FightProcess_Traffic
 * runs as a coroutine on this component.
 */
using System;
using UnityEngine;

public class TrafficFightUI : UIController, IUIPrefab
{
    private UI_fights_Traffic _fightControl;
    private Stage _stage;
    private DarenFight _fight;

    public Action InitScene;
    public Action ShowQuestion;
    public Action ShowQuestion2;
    public Action UpdateTimer;
    public Action ShowUnanswer;
    public Action ShowAnswer;
    public Action ShowAnswerResult;
    public Action ShowUseItem;
    public Action ShowContinueNum;

    protected GameObject UI;
    protected GameObject Effect;
    protected GameObject Effect_lose;
    protected GameObject Effect_lose_enemy;
    protected GameObject Effect_win;
    protected GameObject Effect_answer;

    #region override

    void IUIPrefab.Attach(GameObject[] go)
    {
        UI = go[1];
        UI.AddComponent<UI_fights_Traffic>();

        // go[2] gets no component here; its children get a SetRenderDepth in Create instead.
        Effect = go[2];

        Effect_lose = go[3];
        Effect_lose.AddComponent<Effect_lose_Slow2>();

        Effect_lose_enemy = go[4];
        Effect_lose_enemy.AddComponent<Effect_lose_enemy>();

        Effect_win = go[5];
        Effect_win.AddComponent<Effect_win2_Slow2>();

        Effect_answer = go[6];
        Effect_answer.AddComponent<Effect_answer2>();
    }

    void Awake()
    {
        _stage = CommonObject<Stage>.Object;
        _fight = CommonObject<DarenFight>.Object;

        _fight.FightUI = this;
    }

    protected override void Create()
    {
        // Fills only slots 6 to 9 of the shared Stage.GoEffects array and leaves the other slots
        // as they are.
        _stage.GoEffects[6] = Effect_answer;
        _stage.GoEffects[7] = Effect_win;
        _stage.GoEffects[8] = Effect_lose;
        _stage.GoEffects[9] = Effect_lose_enemy;
        _fightControl = UI.GetComponent<UI_fights_Traffic>();

        var TargetEffect = Effect.GetComponent<Transform>();
        // Enumerating a Transform yields only its direct children, so grandchildren keep their own
        // render depth.
        foreach (Transform ePar in TargetEffect)
        {
            var RD = ePar.gameObject.AddComponent<SetRenderDepth>();
            RD.renderDepth = 50;
        }

        InitScene = _fightControl.InitScene;
        EventHandler.OnShowForm = OnVisible;
    }

    #endregion

    void OnVisible()
    {
        // The coroutine runs on this MonoBehaviour, so Unity stops it if this object is
        // deactivated or destroyed.
        StartCoroutine(_fight.FightProcess_Traffic());
    }
}
