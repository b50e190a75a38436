/*
 * Builds the quiz screen from its prefab objects. Attach stores objects 1 to 6 of the array and
 * adds the mission, fight and effect components to them. Create relies on those fields: it
 * registers the three effect objects in Stage slots 14 to 16, raises the render depth of the
 * EFFECT children and starts on the mission view. SetActiveView shows one of the two sub-screens
 * and hides the other. MissionUI and FightUI expose them to ChamberAds.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 啟動密室運動問答介面
/// </summary>
[AddComponentMenu("UI/ChamberAds")]
public class ChamberAdsUI : UIController, IUIPrefab
{
    /// <summary>舞台類別</summary>
    Stage _stage;

    /// <summary>運動問答畫面</summary>
    UI_Chamber_Mission _missionUI;

    /// <summary>決鬥畫面</summary>
    UI_fights4 _fightUI;


    protected GameObject MISSION;
	protected GameObject FIGHT_QA;
	protected GameObject EFFECT;
    protected GameObject Effect_answer;
    protected GameObject Effect_lose;
    protected GameObject Effect_win;

    void IUIPrefab.Attach(GameObject[] go)
    {
        MISSION = go[1];
        MISSION.AddComponent<UI_Chamber_Mission>();

        FIGHT_QA = go[2];
        FIGHT_QA.AddComponent<UI_fights4>();

        EFFECT = go[3];

        Effect_answer = go[4];
        Effect_answer.AddComponent<Effect_answer2>();

        Effect_lose = go[5];
        Effect_lose.AddComponent<Effect_lose>();

        Effect_win = go[6];
        Effect_win.AddComponent<Effect_win2>();
    }

    protected override void Create()
    {
        UIStation.CreateCamera(gameObject, 3);
        _stage = CommonObject<Stage>.Object;
        // These three assignments read fields filled by Attach, so Attach has to run before
        // Create.
        _stage.GoEffects[14] = Effect_answer; // 掛上特效
        _stage.GoEffects[15] = Effect_win;// 掛上特效
        _stage.GoEffects[16] = Effect_lose;// 掛上特效

        // 設定特效層級在50.
        Transform Emitter = EFFECT.GetComponent<Transform>();
        // Iterating a Transform visits only its direct children, so each immediate child of EFFECT
        // gets its own SetRenderDepth.
        foreach (Transform EmitterTransform in Emitter)
        {
            SetRenderDepth setRenderDepth = EmitterTransform.gameObject.AddComponent<SetRenderDepth>();
            setRenderDepth.renderDepth = 50; // 介面為10，密室動畫為33，這邊必須壓在上面。
        }

        _missionUI = MISSION.GetComponent<UI_Chamber_Mission>();
        _fightUI = FIGHT_QA.GetComponent<UI_fights4>();

        // This call comes last because it needs the _missionUI and _fightUI just looked up.
        SetActiveView(ChamberAds.ActiveView.MISSION);
    }


    /// <summary>
    /// 設定切換畫面
    /// </summary>
    /// <param name="activeView">要啟動的畫面</param>
    public void SetActiveView(ChamberAds.ActiveView activeView)
    {
        switch (activeView)
        {
            case ChamberAds.ActiveView.MISSION:
                _missionUI.gameObject.SetActive(true);
                // Entering the mission view always hides the prize display. FightProcess opens it
                // only after it switches back here.
                _missionUI.SetActivePrizeUI(false);
                _fightUI.gameObject.SetActive(false);
                break;
            case ChamberAds.ActiveView.FIGHT:
                _missionUI.gameObject.SetActive(false);
                _fightUI.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }


    /// <summary>任務條件畫面</summary>
    public UI_Chamber_Mission MissionUI
    {
        get { return _missionUI; }
    }

    /// <summary>
    /// 決鬥畫面
    /// </summary>
    public UI_fights4 FightUI
    {
        get { return _fightUI; }
    }
}
