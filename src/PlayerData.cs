/*
 * Holds the current player's state: most figures read and write a PlayerLoginData object that
 * Update swaps in, while mail, rankings, sign tables and the skill tree live here directly. Most
 * getters return a default (empty name, level 1, zero) until Update has run, but loginMode,
 * CardID, every setter and both max checks dereference _loginData and need Update first. The three
 * bonus properties turn skill effects, counted in tenths of a percent, into percentages around
 * 100, reading the skill tree through PlayerControl.CurrentControl rather than this instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerData
{
    /// <summary>
    /// Shared backing record; setters write into the very object last passed to Update.
    /// </summary>
    private PlayerLoginData _loginData;
    public byte ServerNo;//伺服器
    public byte ServerFlow;//伺服器twFlow
    public List<MailData> m_MailDataList = new List<MailData>();
    public RankingInfo m_MyRankInfo = new RankingInfo();//自己的排名
    public List<RankingInfo> m_FBRanking = new List<RankingInfo>();
    public List<RankingInfo> m_AnswerRanking = new List<RankingInfo>(); //答對次數排名
    public List<RankingInfo> m_LevelRanking = new List<RankingInfo>(); //等級排名
    public List<RankingInfo> m_CoinRanking = new List<RankingInfo>(); //金錢排名
    public StaticSign StaticSign = new StaticSign(500);//標誌題庫
    public StaticSignCount StaticSignCount = new StaticSignCount(500);//標誌題庫計數
    private Skill Skill = new Skill();						//天賦樹

    /// <summary>
    /// Unlike the guarded getters below, this and CardID throw NullReferenceException if read
    /// before Update.
    /// </summary>
    public byte loginMode
    {
        get
        {
            return _loginData.LoginWay;
        }
    }
    public uint CardID
    {
        get
        {
            return _loginData.CardID;
        }
    }
    public string Name
    {
        get
        {
            if (_loginData == null) return string.Empty;
            return _loginData.Name;
        }
    }
    /// <summary>
    /// Defaults to 1 rather than 0 when no login data is loaded.
    /// </summary>
    public ushort Lv
    {
        get
        {
            if (_loginData == null) return 1;
            return _loginData.Lv;
        }
        set
        {
            _loginData.Lv = value;
        }
    }
    public byte Level
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.Level;
        }
        set
        {
            _loginData.Level = value;
        }
    }
    public uint Exp
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.Exp;
        }
        set
        {
            _loginData.Exp = value;
        }
    }
    public int ExpPercent
    {
        get
        {
            if (_loginData == null) return 0;
            // Exp is divided by NeedExp from the R_Level row keyed by Lv, then floored to a whole
            // percent: Exp 250 with NeedExp 1000 gives 0.25, so 25.
            float percent = (float)Exp / (float)TableData.GetData<R_Level>(Lv).NeedExp;
            return Mathf.FloorToInt(percent * 100f);
        }
    }
    public uint PocketMoney
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.PocketMoney;
        }
        set
        {
            _loginData.PocketMoney = value;
        }
    }
    public DateTime RemainTime
    {
        get
        {
            if (_loginData == null) return default(DateTime);
            return _loginData.RemainTime;
        }
        set
        {
            _loginData.RemainTime = value;
        }
    }
    public ushort RemainSec
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.RemainSec;
        }
        set
        {
            _loginData.RemainSec = value;
            // Setting the seconds also fixes the absolute deadline from local time now: 90 at
            // 12:00:00 gives 12:01:30. Setting RemainTime alone leaves RemainSec unchanged.
            RemainTime = DateTime.Now.AddSeconds(_loginData.RemainSec);
        }
    }
    public ulong Coin
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.Coin;
        }
        set
        {
            _loginData.Coin = value;
        }
    }
    public uint Diamond
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.Diamond;
        }
        set
        {
            _loginData.Diamond = value;
        }
    }
    public uint CombatCount
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.CombatCount;
        }
        set
        {
            _loginData.CombatCount = value;
        }
    }
    public uint WinsCount
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.WinsCount;
        }
        set
        {
            _loginData.WinsCount = value;
        }
    }
    public uint LoseCount
    {
        get
        {
            if (_loginData == null) return 0;
            // Derived in uint arithmetic, so it expects WinsCount never above CombatCount: 10
            // combats and 7 wins give 3.
            return _loginData.CombatCount - _loginData.WinsCount;
        }
    }
    public ulong AccumulateCoin
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.AccumulateCoin;
        }
        set
        {
            _loginData.AccumulateCoin = value;
        }
    }
    public uint CorrectAns
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.CorrectAns;
        }
        set
        {
            _loginData.CorrectAns = value;
        }
    }
    public uint AnsTime
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.AnsTime;
        }
    }
    public float CoinBonus
    {
        get
        {
            if (_loginData == null) return 0;

            //天賦獲得金幣加成
            float SkillAddPercent = 100.0f + PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddFightMoney) / 10f;
            return SkillAddPercent;
        }
    }
    public float ScoreBonus
    {
        get
        {
            if (_loginData == null) return 0;
            R_Level rLv = TableData.GetData<R_Level>(Lv);
            //天賦獲得檔次加成
            float SkillAddPercent = 100.0f + (PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddFightScore_All) + rLv.ScoreBonus) / 10f;
            return SkillAddPercent;
        }
    }
    public float ExpBonus
    {
        get
        {
            if (_loginData == null) return 0;

            //天賦獲得經驗值加成
            float SkillAddPercent = 100.0f + PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddFightExp_All) / 10f;
            return SkillAddPercent;
        }
    }
    public ushort TitleName
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.TitleName;
        }
        set
        {
            _loginData.TitleName = value;
        }
    }
    public ushort LevelPicID
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.LevelPicID;
        }
        set
        {
            _loginData.LevelPicID = value;
        }
    }
    public byte DepositBonus
    {
        get
        {
            if (_loginData == null) return 0;
            return _loginData.DepositBonus;
        }
        set
        {
            _loginData.DepositBonus = value;
        }
    }
    public bool IsOverCoinMax(ulong iNum)
    {
        // True when the sum would pass 99,999,999,999: Coin 99,999,999,990 plus 10 gives
        // 100,000,000,000, so true; a sum exactly at the cap is allowed.
        if (_loginData.Coin + iNum > 99999999999ul)
        {
            return true;
        }
        return false;
    }
    public bool IsOverDiamondMax(uint iNum)
    {
        // Cap is 999,999,999 diamonds, checked with the same strict greater-than rule as coins.
        if (_loginData.Diamond + iNum > 999999999u)
        {
            return true;
        }
        return false;
    }
    public void Update(PlayerLoginData data)
    {
        // Keeps the reference rather than copying fields, so later changes to the caller's object
        // show here too.
        _loginData = data;
    }
    public void DeleteMail(uint iMailID)
    {
        // An unknown id leaves the list untouched; with duplicate ids only the first match is
        // removed.
        if (m_MailDataList.Exists(Item => Item.m_MailID == iMailID))
        {
            int iRemoveIndex = m_MailDataList.FindIndex(Item => Item.m_MailID == iMailID);
            m_MailDataList.RemoveAt(iRemoveIndex);
        }
    }
    public void DeleteAllMail()
    {
        m_MailDataList.Clear();
    }
    /// <summary>
    /// Exposes the private skill tree; the bonus properties reach it through
    /// PlayerControl.CurrentControl.PlayerData instead of this field.
    /// </summary>
    public Skill m_Skill
    {
        get { return Skill; }
    }


}
