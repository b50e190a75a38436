/*
 * Connects the jump-stage fight prefab to the shared Stage and DarenFight objects, and starts the
 * fight when the form is shown. Attach stores the prefab's objects and adds behaviour components
 * to them. Awake registers this UI as the fight's FightUI. Create reads the objects Attach stored,
 * puts the effects into the stage's effect slots and hooks the fight coroutine to the show event.
 */
using System;
using UnityEngine;
using KitFramework.UI;
#region JumpStageFightUI
public class DarenFightUI : UIController, IUIPrefab
{
    private UI_fights3 _fightControl;
    private Stage _stage;
    private DarenFight _fight; 

    public Action InitScene;//戰鬥一開始畫面動作
    public Action ShowQuestion;//上題問題
    public Action ShowQuestion2;//下題問題
    public Action UpdateTimer;//題目倒數
    public Action ShowUnanswer;//問題未作答
    public Action ShowAnswer;//問題作答
    public Action ShowAnswerResult;//是否作答正確
    public Action ShowUseItem;//使用道具

    protected GameObject UI;
    protected GameObject Effect;
    protected GameObject Effect_lose;
    protected GameObject Effect_lose_enemy;
    protected GameObject Effect_win;

    protected GameObject Effect_answer;

    /// <summary>
    /// Reads slots 1 to 6 of the array and ignores slot 0. An array shorter than seven entries
    /// throws IndexOutOfRangeException.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        //建立UI物件
        UI = go[1];
        UI.AddComponent<UI_fights3>();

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

    private void Awake()
    {
        _stage = CommonObject<Stage>.Object;
        _fight = CommonObject<DarenFight>.Object;
        _fight.FightUI = this;
    }

    protected override void Create()
    {        
        //附加效果影片
        _stage.GoEffects[(byte)EffectType.Effect_answer] = Effect_answer;
        _stage.GoEffects[(byte)EffectType.Effect_win] = Effect_win;
        _stage.GoEffects[(byte)EffectType.Effect_lose] = Effect_lose;
        _stage.GoEffects[(byte)EffectType.Effect_lose_enemy] = Effect_lose_enemy;

        //指定攻破視讀介面
        _fightControl = UI.GetComponent<UI_fights3>();
        
        //改變預設2DToolkit的設定值(影片層設定)
        Transform account = Effect.GetComponent<Transform>();
        // Iterating a Transform visits only its direct children, so each top-level effect gets
        // render depth 50 and deeper descendants keep their own.
        foreach (Transform ts in account)
        {
            SetRenderDepth sp = ts.gameObject.AddComponent<SetRenderDepth>();
            sp.renderDepth = 50;
        }

        //拿出戰鬥一開始畫面動作事件
        InitScene = _fightControl.InitScene;//成員函數註冊(超酷)
        // Showing the form later calls OnVisible, which runs the fight coroutine on this
        // component.
        EventHandler.OnShowForm = OnVisible;
    }

    private void OnVisible()
    {
        StartCoroutine(_fight.FightProcess());
    }
}
#endregion
