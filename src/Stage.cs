/*
 * Holds the current stage record plus versus-match state, and drives the challenge flow. Effect
 * objects sit in GoEffects, indexed by EffectType, and are toggled through ShowEffect and
 * HideEffect. EnterVersus and SendReversus first run CheckChallengeCondition, which may raise the
 * shared SignupFeeLack or ChallengeKeeper prompt and stop. Choosing an option in that prompt calls
 * back, sets the matching bypass flag and retries. Player-side values are read live from
 * PlayerControl and FBController, while enemy values and Result are plain fields set from outside.
 */
using UnityEngine;
/// <summary>
/// 存放關卡的ID與類型 
/// 普通關卡,挑戰,破關episode
/// </summary>
public class Stage
{
    public R_Stage StageData;

    public enum EffectType
    {
        PlanetBall1,
        PlanetBall2,
        SearchVersusTimer,
        PlayerCastCoin,
        EnemyCastCoin,
        Versus, // 對戰
        PlayerAnswerRight,
        PlayerAnswerError,
        EnemyAnswerError, // 敵人答錯
        FightResultPlayerCastCoin,//結果PlayercastCoin
        FightResultEnemyCastCoin,//結果Enemycast
        FightResultWinner,//結果贏家
        FightResultWinnerFirework,//結果贏家煙火
    }

    /// <summary>
    /// Slots are indexed by (int)EffectType. Every method below that reads a slot skips it when it
    /// is empty or destroyed.
    /// </summary>
    public GameObject[] GoEffects = new GameObject[15];
    public float SearchSeconds;

    /// <summary>
    /// 0:成功, 1:金幣不足, 2:玩家等級不足, 3:鑽石不足
    /// </summary>
    public byte Result;

    /// <summary>
    /// 敵人FBID
    /// </summary>
    public string EnemyFBID;
    
    public string EnemyFBName;//敵人FB名稱

    public ushort EnemyTitleID;

    public uint MaxTotalScore;

    public ushort PlayerTitleID { get { return PlayerControl.CurrentControl.PlayerData.TitleName; } }
    #region FB
    public string PlayerName
    {
        get
        {
            return FBController.Instance.UserName;
        }
    }

    public string PlayerFBID
    {
        get
        {
            return FBController.Instance.UserID;//FB玩家ID
        }
    }

    public ushort EnemyLevelPicID;

    public ushort PlayerLevelPicID
    {
        get
        {
            return PlayerControl.CurrentControl.PlayerData.LevelPicID;
        }
    }
    #endregion FB

    #region EFFECT

    private void ShowEffect(EffectType aEnum, bool isPlay)
    {
        int index = (int)aEnum;
        if (GoEffects[index])
            GoEffects[index].SetActive(isPlay);
    }

    public void ShowEffect(EffectType aEnum)
    {
        ShowEffect(aEnum, true);
    }

    /// <summary>
    /// The effect is activated first and then moved; both steps are skipped when the slot is empty.
    /// </summary>
    public void ShowEffect(EffectType aEnum, Vector3 position)
    {
        ShowEffect(aEnum, true);
        int index = (int)aEnum;
        if (GoEffects[index])
            GoEffects[index].transform.position = position;
    }


    public void HideEffect(EffectType aEnum)
    {
        ShowEffect(aEnum, false);
    }

    public void HideAllEffects()
    {
        for (int i = 0; i < GoEffects.Length; i++)
        {
            if (GoEffects[i])
                GoEffects[i].SetActive(false);
        }
    }

    public float GetEffectSeconds(EffectType aEnum)
    {
        GameObject tempGo = GoEffects[(int)aEnum];
        if (tempGo)
        {
            // The duration comes from the particle system on the prefab referenced by the effect's
            // PrefabControl, not from the instance itself.
            return tempGo.GetComponent<PrefabControl>().prefab.GetComponent<ParticleSystem>().duration;
        }
        return 0f;
    }

    #endregion

    #region ENTER ACTIION
    StageUI _StageUI;

    public void EnterChallenge()
    {
        AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
        CommonObject<BackGround>.Object.PicType = BackGroundType.SelectStage;
        _StageUI = UIStation.Class<StageUI>();
        // EnterSelectClass is read through its getter, so StageUI receives null when no action was
        // stored.
        _StageUI.Show(EnterSelectClass);
    }

    /// <summary>
    /// 展開挑戰時，顯示職業SelectClassUI
    /// </summary>
    System.Action _EnterSelectClass;
    public System.Action EnterSelectClass
    {
        // Until EnterChallenge or a versus entry has assigned _StageUI, this returns null even if
        // an action was stored.
        get { return _StageUI && _EnterSelectClass != null ? _EnterSelectClass : null; }
        set { _EnterSelectClass = value; }
    }

    bool _isSpendDiamond;
    public bool IsSpendDiamond
    {
        get { return _isSpendDiamond; }
        set { _isSpendDiamond = value; }
    }

    /// <summary>
    /// true:可挑戰
    /// 1.開始挑戰
    /// 2.挑戰復活條件達成
    /// </summary>
    public bool CheckChallengeCondition()
    {
        //指定消耗Coin總量
        SignupFeeLack signupFeeLack = CommonObject<SignupFeeLack>.Object;
        // The stage's entry fee is written onto the shared SignupFeeLack before its prompt decides
        // whether coins are short.
        signupFeeLack.CoinFee = StageData.EntryFee;
        // Once diamonds have been chosen, the coin prompt is skipped. Otherwise a prompt that is
        // shown blocks the entry, and the caller gets false.
        if (!_isSpendDiamond && signupFeeLack.ShowPrompt()) return false;

        ChallengeKeeper challengeKeeper = CommonObject<ChallengeKeeper>.Object;
        // In the same way, _isChallengeKeeper bypasses the ChallengeKeeper prompt after its
        // OnChallenge callback has run.
        if (!_isChallengeKeeper && challengeKeeper.ShowPrompt()) return false;

        return true;
    }

    bool _isChallengeKeeper;

    /// <summary>
    /// true:有資格破關
    /// </summary>
    public bool IsPassKeeper() { return IsPassKeeper(StageData); }

    public bool IsPassKeeper(R_Stage data)
    {
        // A CheckSign of 0 means there is no requirement. Otherwise the player's count for that
        // sign must reach CheckNum; for example, CheckNum 3 with a count of 2 fails.
        if (data.CheckSign > 0)
        {
            if (PlayerControl.CurrentControl.PlayerData.StaticSignCount.GetCount(data.CheckSign) < data.CheckNum)
                return false;
        }
        return true;
    }

    private void CallbackCheckChallengeCondition(bool isSpendDiamond)
    {
        _isSpendDiamond = isSpendDiamond;
        if (isSpendDiamond)
            return;
    }

    public System.Action EnterSearchEnemy { get; set; }

    public bool EnterVersus()
    {
        // The callbacks are reassigned on every call, so a prompt answered now retries EnterVersus
        // rather than SendReversus.
        CommonObject<SignupFeeLack>.Object.OnUseDiamond = this.CallbackVersusUseUseDiamond;
        CommonObject<ChallengeKeeper>.Object.OnChallenge = this.CallbackVersusChallengeKeeper;
        if (!CheckChallengeCondition()) return false;

        CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
        if (!_StageUI)
            _StageUI = UIStation.Class<StageUI>();

        _StageUI.Show(EnterSearchEnemy);
        return true;
    }

    /// <summary>
    /// The flag is set before re-entering, so the retry passes the coin check and can stop only at
    /// the ChallengeKeeper prompt.
    /// </summary>
    void CallbackVersusUseUseDiamond()
    {
        _isSpendDiamond = true;
        EnterVersus();
    }

    void CallbackVersusChallengeKeeper()
    {
        _isChallengeKeeper = true;
        EnterVersus();
    }

    public bool SendReversus()
    {
        CommonObject<SignupFeeLack>.Object.OnUseDiamond = this.CallbackReversusUseDiamond;
        CommonObject<ChallengeKeeper>.Object.OnChallenge = this.CallbackReversusChallengeKeeper;
        if (!CheckChallengeCondition()) return false;

        // When the network is offline, nothing is sent, but true is still returned.
        if (PlayerControl.CurrentControl.Network.IsConnected) // 連線
            PlayerControl.CurrentControl.Send_FenvoTec_Fight_Reversus();
        return true;
    }

    void CallbackReversusUseDiamond()
    {
        _isSpendDiamond = true;
        SendReversus();
    }

    void CallbackReversusChallengeKeeper()
    {
        _isChallengeKeeper = true;
        SendReversus();
    }


    /// <summary>
    /// 收到SearchEnemy封包錯誤時離開
    /// </summary>
    public void StartVersus()
    {
        // Clears the keeper bypass, so the next entry asks again.
        _isChallengeKeeper = false;
        // Only Result 0 continues to the versus screen; codes 1 to 3 have matching messages in
        // ShowMessage.
        if (Result == 0)
        {
            CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
            if (!_StageUI)
                _StageUI = UIStation.Class<StageUI>();
            _StageUI.Show(EnterStartVersus);
        }
    }

    /// <summary>
    /// 挑戰下的錯誤訊息
    /// </summary>
    public void ShowMessage()
    {
        // Any other Result value, including 0, shows no message.
        switch (Result)
        {
            case 1:
                UIStation.Class<MessageUI>().MessageShow("金幣不足");//Result=1
                break;
            case 2:
                UIStation.Class<MessageUI>().MessageShow("玩家等級不足");
                break;
            case 3:
                UIStation.Class<MessageUI>().MessageShow("鑽石不足");
                break;
        }
    }

    public System.Action EnterStartVersus;
    System.Action _EnterFight;
    public System.Action EnterFight
    {
        // Uses the same gating as EnterSelectClass: the getter returns null while _StageUI is
        // unset.
        get { return _StageUI && _EnterFight != null ? _EnterFight : null; }
        set { _EnterFight = value; }
    }
    #endregion ENTER ACTIION

    public void SendSearchEnemy()
    {
        // The search request goes out only while the network reports a connection; otherwise this
        // call does nothing.
        if (PlayerControl.CurrentControl.Network.IsConnected)
            PlayerControl.CurrentControl.Send_FenvoTec_Fight_SearchEnemy();
    }
}
