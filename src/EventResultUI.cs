/*
 * Holds a live event challenge result and shows it on the clearing screen. EventResultUI attaches
 * the menu and effect objects, then during Create puts the win and firework effects into the
 * shared Stage's effect slots. Results go to the menu's UI_Clearing_01, which Create finds by a
 * fixed path.
 */
using UnityEngine;
using TalteNo;
using KitFramework.UI;

public class EventLiveResult
{
    public byte m_ResultType;//閃耀台挑戰結果代碼
    public ushort m_StageID;//要挑戰的關卡編號
    public byte m_CurrectNum;//閃耀台挑戰答題正確題數
    public uint m_DiamondNum;//閃耀台挑戰獲得鑽石
    public uint m_CoinNum;//閃耀台挑戰獲得金幣
    public uint m_EXPNum;//閃耀台挑戰獲得經驗值
    public uint m_Bonus;//閃耀台挑戰獲得現金獎金
    public uint m_WinPeopleNum;//閃耀台挑戰獲得現金獎金人數
    public uint Score;//分數
}

public class EventResultUI : UIController, IUIPrefab
{
    private Stage _stage;
    public UI_Clearing_01 m_script;
    
    protected GameObject Menu;
    protected GameObject Effects;

    protected GameObject Effect_Win;
    protected GameObject Effect_Firework;

    void IUIPrefab.Attach(GameObject[] go)
    {
        //建立UI物件
        Menu = go[1];
        Menu.AddComponent<UI_Clearing_01>();

        Effects = go[2];

        Effect_Win = go[3];
        Effect_Win.AddComponent<Effect_win3_player>();

        Effect_Firework = go[4];
        Effect_Firework.AddComponent<Effect_V_001>();
    }

    protected override void Create()
    {
        _stage = CommonObject<Stage>.Object;

        _stage.GoEffects[(byte)EffectType.Effect_win3_player] = Effect_Win;
        _stage.GoEffects[(byte)EffectType.Effect_Firework] = Effect_Firework;
        
        //改變預設2DToolkit的設定值(影片層設定)
        Transform account = Effects.GetComponent<Transform>();
        // Only direct children of Effects get render depth 50.
        foreach (Transform ts in account)
        {
            SetRenderDepth sp = ts.gameObject.AddComponent<SetRenderDepth>();
            sp.renderDepth = 50;
        }
                
        //指定主介面
        m_script = this.FindChild("EventResultUI(Clone)/Menu").GetComponent<UI_Clearing_01>();
    }

    /// <summary>
    /// m_script is assigned in Create, so calling this before Create throws NullReferenceException.
    /// </summary>
    public void SetLiveResultInfo(EventLiveResult iResult)
    {
        m_script.SetLiveResultInfo(iResult);
    }
}
