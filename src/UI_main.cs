/*
 * Runs the lobby main screen. Create finds the effects, buttons and labels under the cloned
 * UI_main prefab and routes all seven buttons to OnBtnClick. It then works out the pocket-money
 * and skill-research displays. Pocket money is derived from PlayerData.RemainTime, the moment the
 * pocket becomes full. MoneyRemain counts the seconds left once a second while m_IsRepeating is
 * on, and GetNowPocketMoney turns them into coins using MaxPocketMoney and RecoverSpeed from
 * RefrshPocketMoney. Skill research runs its own once-a-second SkillRemain timer.
 */
using UnityEngine;
using System;
using Network;

public class UI_main : UIControl {
    /// <summary>
    /// 口袋錢從0到滿需要幾分鐘
    /// </summary>
    private const int PacketMoneyBase = 60;
    /// <summary>
    /// 每隔幾秒跳一次got化
    /// </summary>
    private const float AccumulateTimeBase = 60f;
    private GameObject m_UIObj;
    ///進入戰鬥畫面
    private UIButton m_Btn_Advance;           
    ///領取金錢
    private UIButton m_Btn_PocketMoney;       
    ///活動面板
    private UIButton m_Btn_Activities;
    ///好友面板
    private UIButton m_Btn_Frineds;           
    ///玩家資訊面板
    private UIButton m_Btn_PlayerInfo;        
    ///技能面板
    private UIButton m_Btn_Skills;            
    ///系統資訊面板
    private UIButton m_Btn_System;
    ///領金幣特效
    private GameObject m_Effect_GetCoin;      
    ///圍繞的特效
    private GameObject m_Effect_AroundAni;
    ///口袋錢好了特效
    private GameObject m_Effect_PocketMoney;  
    ///技能特效
    private GameObject m_Effect_Skill;        
    /// <summary>
    /// 回復口袋錢時間
    /// </summary>
    private int m_RecoverTime;
    /// <summary>
    /// Pocket capacity in coins, computed by RefrshPocketMoney; the m_PocketMoney setter prints it
    /// as the denominator, so it must be set before that setter runs.
    /// </summary>
    private uint MaxPocketMoney;
    private UILabel m_Label_PocketMoney;
    /// <summary>
    /// Writes through to PlayerData and redraws the "value/max" label, so m_Label_PocketMoney must
    /// already be found.
    /// </summary>
    public uint m_PocketMoney
    {
        get{return PlayerControl.CurrentControl.PlayerData.PocketMoney ;}
        set
        {
            PlayerControl.CurrentControl.PlayerData.PocketMoney = value;
            m_Label_PocketMoney.text = value.ToString() + "/" + MaxPocketMoney.ToString();
            m_Label_PocketMoney.gameObject.SetActive(true);
        }
    }
    private UILabel m_Label_Time;
    private ushort RemainSec;
    /// <summary>
    /// Setting it also formats the seconds into the time label and makes the label visible.
    /// </summary>
    public ushort m_RemainSec
    {
        get { return RemainSec; }
        set
        {
            RemainSec = value;
            m_Label_Time.text = value.SecondToString();
            m_Label_Time.gameObject.SetActive(true);
        }
    }
    private bool IsRepeating;
    /// <summary>
    /// Starts or cancels the MoneyRemain timer only on a real change, so setting true twice never
    /// schedules a second repeating call.
    /// </summary>
    public bool m_IsRepeating
    {
        get { return IsRepeating; }
        set
        {
            if (!IsRepeating && value)
                InvokeRepeating("MoneyRemain", 0, 1);
            else if (IsRepeating && !value)
                CancelInvoke("MoneyRemain");
            IsRepeating = value;
        }
    }
    /// <summary>
    /// Seconds needed to earn one coin; RefrshPocketMoney overwrites this default before it is
    /// used.
    /// </summary>
    private int RecoverSpeed = 100;

    protected override void Create()
    {
        AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
        // Every later lookup in Create searches under this cloned root.
        m_UIObj = transform.FindChild("UI_main(Clone)").gameObject;
        //領金幣特效
        m_Effect_GetCoin = m_UIObj.FindChild("Effect_Gold02").gameObject;
        // Each effect's children get a render-depth component, and the pocket-money and skill
        // effects start hidden until state calls for them.
        SetDepth(m_Effect_GetCoin.transform);
        m_Effect_AroundAni = m_UIObj.FindChild("B05/Background/Effect_AroundAni").gameObject;
        SetDepth(m_Effect_AroundAni.transform);
        m_Effect_PocketMoney = m_UIObj.FindChild("B02/Effect_mainBTN01").gameObject;
        SetDepth(m_Effect_PocketMoney.transform);
        m_Effect_PocketMoney.SetActive(false);
        m_Effect_Skill = m_UIObj.FindChild("B06/Effect_mainBTN02").gameObject;
        SetDepth(m_Effect_Skill.transform);
        m_Effect_Skill.SetActive(false);

        m_Btn_Advance = m_UIObj.RegisterBtn("B01", OnBtnClick);
        m_Btn_PocketMoney = m_UIObj.RegisterBtn("B02", OnBtnClick);
        m_Btn_Activities = m_UIObj.RegisterBtn("B03", OnBtnClick);
        // The activities button is registered but disabled, and its case in OnBtnClick does
        // nothing.
        m_Btn_Activities.enabled = false;
        m_Btn_Frineds = m_UIObj.RegisterBtn("B04", OnBtnClick);
        m_Btn_PlayerInfo = m_UIObj.RegisterBtn("B05", OnBtnClick);
        m_Btn_Skills = m_UIObj.RegisterBtn("B06", OnBtnClick);
        m_Btn_System = m_UIObj.RegisterBtn("B07", OnBtnClick);
        // The labels are looked up before RefrshPocketMoney and RefreshSkillInfo, because the
        // property setters and the skill display write to them.
        m_Label_PocketMoney = m_UIObj.GetComponent<UILabel>("B02/L02");
        m_Label_Time = m_UIObj.GetComponent<UILabel>("B02/L03");
        m_Label_SkillInfo = m_UIObj.GetComponent<UILabel>("B06/time");
        RefrshPocketMoney();

        PlayerControl.CurrentControl.PlayerData.m_Skill.CheckAndBeginRookieGuide();
        RefreshSkillInfo();

        IAP.Init();
    }
    private void OnBtnClick(GameObject iObj)
    {
        // Cases match the child names given to RegisterBtn in Create.
        switch (iObj.name)
        {
            ///進入戰鬥畫面
            case "B01":
                {
                    UIStation.Class<MainMenuUI>().Hide();
                    CommonObject<Stage>.Object.EnterChallenge();
                    if (!CommonObject<FightGuide>.Object.IsDoneGuide)
                    {
                        UIStation.Class<MaskUI>().OnNext();
                    }
                }
                break;
            ///領取金錢
            case "B02":
                {
                    // With no coins available, a no-coin sound and message play instead of a
                    // server request.
                    if (m_PocketMoney > 0)
                    {
                        // Coins plus pocket money are compared with a fixed cap before asking the
                        // server to grant the pocket money.
                        if (m_PocketMoney + PlayerControl.CurrentControl.PlayerData.Coin > 99999999999)
                        {
                            UIStation.Class<MessageUI>().MessageShow("超出金幣上限無法領取");
                            // This break leaves the whole switch, so the guide step below is
                            // skipped when the cap is exceeded.
                            break;
                        }
                        // Only a request is sent here; the pocket count is not reset locally in
                        // this method.
                        PlayerControl.CurrentControl.Send_GetPlayerData(PlayerControl.eGetPlayerDataType.PocketMoney);
                    }
                    else
                    {
                        AudioClipManager.Instance.PlayAudio(eSoundItem.SE_NoCoin);
                        UIStation.Class<MessageUI>().MessageShow("無零用錢可領取\n請稍候片刻");
                    }
                    if (!CommonObject<FightGuide>.Object.IsDoneGuide)
                    {
                        UIStation.Class<MaskUI>().OnNext();
                    }
                }
                break;
            ///活動面板
            case "B03":
                break;
            ///好友面板
            case "B04":
                SendRankAction();
                break;
            ///玩家資訊面板
            case "B05":
                UIStation.Class<MainMenuUI>().Hide();
                UIStation.Class<PlayerInfoUI>().Show();
                break;
            ///技能面板
            case "B06":
                // The main menu is hidden only when the skill window reports that it opened.
                if (UIStation.Class<SkillUI>().ShowWithUpgradeState())
                {
                    UIStation.Class<MainMenuUI>().Hide();
                }
                // Advances the mask guide only if a MaskUI already exists, unlike the other cases,
                // which create it via Class.
                if (UIStation.Exist<MaskUI>())
                {
                    UIStation.Class<MaskUI>().OnNext();
                }
                // Opening skills hides the surrounding animation plus the skill and pocket-money
                // hint effects.
                SetActive_Effect_Su(false);
                SetActive_Effect(false);
                break;
            ///系統資訊面板
            case "B07":
                UIStation.Class<MainMenuUI>().Hide();
                UIStation.Class<OptionUI>().Show();
                break;
        }
    }
    private void SetDepth(Transform iTransform)
    {
        // Iterating a Transform visits only its direct children, so grandchildren get no
        // SetRenderDepth.
        foreach (Transform trans in iTransform)
        {
            SetRenderDepth SRD = trans.gameObject.AddComponent<SetRenderDepth>();
            SRD.renderDepth = 5;
        }
    }
    /// <summary>
    /// 口袋錢計算的Function
    /// </summary>
    private void MoneyRemain()
    {
        // A RemainTime in the past gives a negative span, which is clamped to 0 rather than
        // wrapping in the ushort cast.
        TimeSpan ts = PlayerControl.CurrentControl.PlayerData.RemainTime - DateTime.Now;
        ushort remainSec = ts.TotalSeconds > 0 ? (ushort)ts.TotalSeconds : (ushort)0;
        if (remainSec > 0)
        {
            m_RemainSec = Convert.ToUInt16(remainSec);
        }
        else
        {
            // At 0 seconds the pocket is full, so the per-second timer stops itself through the
            // m_IsRepeating setter.
            m_RemainSec = 0;
            m_IsRepeating = false;
        }
        // The coin count is recomputed every tick from the remaining seconds, not incremented.
        GetNowPocketMoney(m_RemainSec);
    }
    /// <summary>
    /// 牧場技能等級計算
    /// </summary>
    private void SkillRemain()
    {
        // Runs every second while research is upgrading and copies the skill's remaining seconds
        // to the label.
        m_SkillUpgradingSeconds = PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradingSeconds;
        m_Label_SkillInfo.text = Skill.SecondsToString(m_SkillUpgradingSeconds);
        // Once the state leaves Upgrading, the timer cancels itself and RefreshSkillInfo draws the
        // final state.
        if(PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState != Skill.UpgradeState.Upgrading)
        {
            CancelInvoke("SkillRemain");
            RefreshSkillInfo();
        }
        // Keeps an open skill window's countdown in step with this tick.
        if (UIStation.Exist<SkillUI>())
        {
            UIStation.Class<SkillUI>().m_Control.UpdateCutDownTime();
        }

    }

    /// <summary>
    /// 領到指定量
    /// </summary>
    /// <param name="iGetMoney"></param>
    public void GetPocketMoney(uint iGetMoney)
    {
        AudioClipManager.Instance.PlayAudio(eSoundItem.SE_GetCoin);
        // Turning the effect off before on makes it go through enable again, so it replays even
        // while already active.
        m_Effect_GetCoin.SetActive(false);
        m_Effect_GetCoin.SetActive(true);
    }
    /// <summary>
    /// 重新整理口袋錢造型
    /// </summary>
    public void RefrshPocketMoney()
    {
        // Capacity and earning speed are recalculated from level data and skill effects, so call
        // this again after either changes.
        R_Level tLevelData = TableData.GetData<R_Level>((int)PlayerControl.CurrentControl.PlayerData.Lv);
        //金錢上限
        int tSkillSum = 1000 + PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddMaxPocketMoney);
        double tTT=Mathf.Floor(30 * ((tSkillSum + tLevelData.PocketMoneyBonus) / 1000f));
        MaxPocketMoney = (uint)Mathf.Floor(30 * ((tSkillSum + tLevelData.PocketMoneyBonus) / 1000f));
        //多久賺一次
        tSkillSum = 1000 - PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddPocketMoneyRecoverSpeed);

        RecoverSpeed = (int)Mathf.Floor(AccumulateTimeBase * (tSkillSum / 1000f));

        TimeSpan tsnow= PlayerControl.CurrentControl.PlayerData.RemainTime - DateTime.Now;
        // Seconds left until the pocket is full.
        ushort tTotalTime=(ushort)tsnow.TotalSeconds;
        // With time left exactly equal to a full cycle, the next coin is a whole interval away;
        // otherwise it is the remainder, for example 130 % 60 = 10 seconds.
        if (tTotalTime == (RecoverSpeed * MaxPocketMoney))
            m_RecoverTime = RecoverSpeed;
        else
            m_RecoverTime = tTotalTime % RecoverSpeed;
        // The countdown starts only while time remains; otherwise it is stopped and shows 0.
        if (tsnow.TotalSeconds > 0)
        {
            m_RemainSec = tTotalTime;
            m_IsRepeating = true;
        }
        else
        {
            m_RemainSec = 0;
            m_IsRepeating=false;
        }
        GetNowPocketMoney(m_RemainSec);
        // The pocket-money hint effect shows whenever at least one coin is waiting.
        m_Effect_PocketMoney.SetActive(m_PocketMoney != 0);
    }
    /// <summary>
    /// 根據口袋錢可回復時間計算金錢
    /// </summary>
    /// <param name="iRemainSec"></param>
    private void GetNowPocketMoney(ushort iRemainSec)
    {
        // Full refill time; for example, 60 seconds × 30 coins = 1800.
        ushort tTotalTime=(ushort)(RecoverSpeed * MaxPocketMoney);
        // Coins earned equal the time elapsed in the cycle divided by the interval; for example,
        // 1800 − 600 left gives 1200 / 60 = 20 coins.
        m_PocketMoney = (ushort)((tTotalTime - iRemainSec)/(ushort)RecoverSpeed);
        m_Effect_PocketMoney.SetActive(m_PocketMoney != 0);
    }

    /// <summary>
    /// 傳送知識小龍在FaceBook上的排名排序
    /// </summary>
    public void SendRankAction()
    {
        PlayerControl.CurrentControl.Send_FenvoTec_FBRanking();
    }

    #region 技能研究
    private UILabel m_Label_SkillInfo;
    public uint m_SkillUpgradingSeconds;
    /// <summary>
    /// 根據需求更改技能研究資訊
    /// </summary>
    private void RefreshSkillInfo()
    {
        // Reads the current skill state and shows its label and effect.
        Skill tSkill = PlayerControl.CurrentControl.PlayerData.m_Skill;
        m_SkillUpgradingSeconds = tSkill.m_UpgradingSeconds;
        switch (tSkill.m_UpgradeState)
        {
            // The finish-wait state looks the same as idle: empty label, no effect.
            case Skill.UpgradeState.None:
            case Skill.UpgradeState.UpgradeFinishWait:
                m_Label_SkillInfo.text = string.Empty;
                m_Effect_Skill.SetActive(false);
                break;
            case Skill.UpgradeState.Upgrading:
                // Starts the per-second SkillRemain tick; SkillRemain cancels it when upgrading
                // ends.
                InvokeRepeating("SkillRemain", 0, 1);
                m_Effect_Skill.SetActive(false);
                break;
            // Only a finished upgrade shows the skill effect.
            case Skill.UpgradeState.UpgradeFinish:
                m_Label_SkillInfo.text = "技能升級完成";
                m_Effect_Skill.SetActive(true);
                break;
        }
    }
    #endregion

    #region Effect Activity
    public void SetActive_Effect_Su(bool iActive)
    {
        // Toggles only the animation around the player-info button.
        m_Effect_AroundAni.SetActive(iActive);
    }
    public void SetActive_Effect(bool iActive)
    {
        if (iActive)
        {
            // Turning effects back on recomputes them from state rather than forcing both visible.
            RefreshSkillInfo();
            m_Effect_PocketMoney.SetActive(m_PocketMoney != 0);
        }
        else
        {
            // Turning off hides both hint effects regardless of state.
            m_Effect_Skill.SetActive(iActive);
            m_Effect_PocketMoney.SetActive(iActive);
        }

    }
    #endregion
}
