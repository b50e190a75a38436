/*
 * Connects the battle stage's UI to the shared Stage object. Awake registers four callbacks on
 * Stage, so Stage drives the switches between class selection, enemy search, the versus screen and
 * the fight. Attach receives the prefab's objects by index and adds behaviour components to them.
 * Create then fetches those components, gives the effect objects to Stage.GoEffects and sets a
 * render depth on the effect children. Create reads fields that Attach fills, so it depends on
 * Attach having run first.
 */
using System;
using UnityEngine;

//对战场景UI
public class StageUI : UIController, IUIPrefab
{
    protected GameObject StarClass;
    private UI_star2 _StarClassUI;

    protected GameObject Versus;
    private UI_VS _VersusUI;

    private Stage _stage;
    private Fight _fight;

    protected GameObject Effects;
    protected GameObject Effect_SearchVersusTimer;
	protected GameObject Effect_PlayerCastCoin;
    protected GameObject Effect_EnemyCastCoin;

    protected GameObject Effect_Versus;

    protected GameObject Effect_PlanetBall1;
    protected GameObject Effect_PlanetBall2;

    /// <summary>
    /// Slot 0 of go is never read; slots 1 to 9 map to fixed prefab children, so the prefab's
    /// object order must match these indices.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        this.StarClass = go[1];
        this.StarClass.AddComponent<UI_star2>();
        this.Versus = go[2];
        this.Versus.AddComponent<UI_VS>();
        this.Effects = go[3];
        this.Effect_SearchVersusTimer = go[4];
        this.Effect_SearchVersusTimer.AddComponent<Effect_V_003>();
		this.Effect_PlayerCastCoin = go[5];
		this.Effect_PlayerCastCoin.AddComponent<Effect_Gold_RL>();
        this.Effect_EnemyCastCoin = go[6];
        this.Effect_EnemyCastCoin.AddComponent<Effect_Gold_RL>();
        this.Effect_Versus = go[7];
        this.Effect_Versus.AddComponent<Effect_VS>();
        this.Effect_PlanetBall1 = go[8];
        this.Effect_PlanetBall1.AddComponent<Effect_star01>();
        this.Effect_PlanetBall2 = go[9];
        this.Effect_PlanetBall2.AddComponent<Effect_star02>();
    }

    void Awake()
    {
        // Both Stage and Fight come from CommonObject, so this UI and the rest of the code work on
        // the same instances; the Enter* callbacks below run whenever Stage invokes them.
        _stage = CommonObject<Stage>.Object;
        _stage.EnterSearchEnemy = EnterSearchEnemy;
        _stage.EnterStartVersus = EnterStartVersus;
        _stage.EnterFight = EnterFight;
        _stage.EnterSelectClass = EnterSelectClass;
        _fight = CommonObject<Fight>.Object;
    }

	protected override void Create()
	{
        _StarClassUI = Component<UI_star2>(StarClass);
        _VersusUI = Component<UI_VS>(Versus);

        // The slot numbers here, not the field order, decide which effect each GoEffects index
        // holds: the planet balls take 0 and 1, and the timer, coins and versus effects take 2 to
        // 5.
        _stage.GoEffects[2] = Effect_SearchVersusTimer;
		_stage.GoEffects[3] = Effect_PlayerCastCoin;
        _stage.GoEffects[4] = Effect_EnemyCastCoin;
        _stage.GoEffects[5] = Effect_Versus;
        _stage.GoEffects[0] = Effect_PlanetBall1;
        _stage.GoEffects[1] = Effect_PlanetBall2;


        Transform trans = Effects.GetComponent<Transform>();
        // Enumerating a Transform yields only its direct children, so only first-level objects
        // under Effects get a SetRenderDepth with depth 50.
        foreach (Transform tran in trans)
        {
            SetRenderDepth depth = tran.gameObject.AddComponent<SetRenderDepth>();
            depth.renderDepth = 50; 
        }

        _StarClassUI.SetData();
	}

    /// <summary>
    /// Swaps the class panel for the versus panel and hides the title bar, then resets the versus
    /// view before asking Stage to send the search request.
    /// </summary>
    void EnterSearchEnemy()
    {
        _StarClassUI.gameObject.SetActive(false);
        _VersusUI.gameObject.SetActive(true);

		UIStation.Class<MainTitleUI>().Hide();
        _VersusUI.InitVersus();

        _stage.SendSearchEnemy();
    }

    void EnterFight()
    {
        // This UI is hidden before control passes to Fight.
        Hide();
        _fight.EnterFight();
    }

    void EnterSelectClass()
    {
        _StarClassUI.gameObject.SetActive(true);
        _VersusUI.gameObject.SetActive(false);

		UIStation.Class<MainTitleUI>().Show();
    }   

    /// <summary>
    /// Can be reached without EnterSearchEnemy having run first; if the versus view was never
    /// initialised, it does the same panel swap and init before updating.
    /// </summary>
    public void EnterStartVersus()
    {
        if (_VersusUI.IsDoneInitVersus)
		{
            _VersusUI.UpdateVersus();
        }
        else
        {
            _StarClassUI.gameObject.SetActive(false);
            _VersusUI.gameObject.SetActive(true);

            UIStation.Class<MainTitleUI>().Hide();
            _VersusUI.InitVersus();
            _VersusUI.UpdateVersus();
        }          
    }
}
