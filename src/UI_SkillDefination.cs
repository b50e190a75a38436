/*
 * Tracks the player's skills and their upgrade timer. Init builds one SkillSimple per main skill
 * from the R_Skill table, sorted by unlock level. SetSkillData resets that list and fills it from
 * a server snapshot through UpdateSkill, which updates each slot's current skill ID and recomputes
 * the summed effect for that skill's Kind. The upgrade timer is stored as an absolute finish time,
 * and m_UpgradeState derives the phase from it and from m_ConfirmUpgrade. The AskTo methods check
 * level and cost, then either send a request through PlayerControl or open a supply page or the
 * shop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Snapshot consumed by SetSkillData; an UpgradingSkillID of 0 means no upgrade is in progress.
/// </summary>
public class SkillRcvData
{
    public ushort[] SkillIDs;
    public ushort UpgradingSkillID;
    public uint UpgradingSkillSeconds;
}
/// <summary>
/// A simple version contain: 
/// 1. MainID
/// 2. NowID
/// 3. The level that this skill open
/// 4. Is show now
/// </summary>
public class SkillSimple
{
    public ushort MainID;
    public byte MainOpenLv;
    /// <summary>
    /// NowID is the skill ID currently held in this slot, or 0 while the slot is locked. bShow is
    /// rewritten each time m_SkillShowNum is read.
    /// </summary>
    public ushort NowID;
    public bool bShow;

    public SkillSimple(ushort mainID, byte level)
    {
        MainID = mainID;
        MainOpenLv = level;
    }
}
public class Skill
{
	/// <summary>
	/// The number of locked skills that are still listed as previews.
	/// </summary>
	private const int MaxExtraSkillShowNum = 2;
    /// <summary>
    /// Each diamond cuts this many seconds off an upgrade timer; CutDownTimeCostDiamond rounds the
    /// cost up.
    /// </summary>
    private const float PerDiamondCutDownSeconds = 300f;  
        
    private List<SkillSimple> m_SkillSimples;
    //Upgrading
    private ushort UpgradingID;
    private System.DateTime UpgradingFinishTime;
    private System.TimeSpan deltaTime;
    private ushort AskToUpgradeSkillID;
    public ushort m_OldSkillID;
	public ushort m_NewSkillID;
    
    /// <summary>
    /// Starts confirmed. UpdateSkill drops it to SKILL_UPGRADE_NO_CONFIRM when the upgrading skill
    /// arrives, which makes m_UpgradeState report UpgradeFinishWait.
    /// </summary>
    public byte m_ConfirmUpgrade = SKILL_UPGRADE_CONFIRM;
    public const byte SKILL_UPGRADE_NO_CONFIRM = 0;
    public const byte SKILL_UPGRADE_CONFIRM = 1;
    
    public enum Kind
    {
        None = 0,
        AddFightScore_All = 1,
        AddMaxPocketMoney = 2,
        AddFightExp_All = 3,
        AddFightMoney = 4,
        AddFightExp_Lose = 5,//輸掉時的經驗加%
        AddPocketMoneyRecoverSpeed = 6,
        AddFightExp_Win = 7,//獲勝時的經驗加%
        AddFightScore_Fast = 8,
        AddFightScore_LastRound = 9,
        AddFightScore_FirstRound = 10,

        MAX = 11,
    }
    /// <summary>
    /// Holds the summed effect values indexed by (int)Kind; UpdateEffect keeps them current.
    /// </summary>
    private int[] m_Effects = new int[(int)Kind.MAX];

    public enum UpgradeCost 
    {
        Coin = 0,
        Diamond = 1, 
        Both = 2,
    }
    public enum UpgradeState
    {
        None = 0, 
        Upgrading = 1,
        UpgradeFinish = 2,
        UpgradeFinishWait = 3,
    }
    
    //NowID
    public ushort m_UpgradingID { get { return UpgradingID; } private set { UpgradingID = value; } }

    //RemainSecond
    public uint m_UpgradingSeconds
    {
        get 
        {
            // The remaining time is recomputed from the finish time on each read and clamped at 0.
            // Convert.ToUInt32 rounds, so 59.6 seconds left reads as 60.
            deltaTime = UpgradingFinishTime - System.DateTime.Now;
            double sec = deltaTime.TotalSeconds;
            return sec > 0 ? Convert.ToUInt32(sec) : 0;
        }
        set 
        {
            // Stores an absolute finish time, so the countdown advances without ticking. Setting 0
            // makes the remaining time 0 at once.
            UpgradingFinishTime = System.DateTime.Now.AddSeconds((double)value);
        }
    }

    public ushort m_AskToUpgradeSkillID { get { return AskToUpgradeSkillID; } private set { AskToUpgradeSkillID = value; } }
    
    private bool m_bEverShowRookieGuide = false;

    //Basic function
    public void Init()
    {
        // The list is built once; later calls keep it.
        if (m_SkillSimples != null) return;
        m_SkillSimples = new List<SkillSimple>();

        List<R_Skill> items = TableData.GetList<R_Skill>();
        for (int i = 0; i < items.Count; ++i)
        {
            //Only consider main skill
            if (items[i].ID == items[i].MainID) 
            {
                SkillSimple add = new SkillSimple(items[i].MainID, items[i].PlayerLVLimit);
                m_SkillSimples.Add(add);
            }
        }
        // Sorting by unlock level puts unlocked slots first, which m_SkillShowNum and
        // CheckNeedRookieGuide rely on. List.Sort is not stable, so slots that share a level have
        // no fixed order.
        m_SkillSimples.Sort(delegate(SkillSimple x, SkillSimple y)
            {
                return Comparer<byte>.Default.Compare(x.MainOpenLv, y.MainOpenLv);
            });
    }

    private void Reset()
    {
        for (int i = 0; i < m_SkillSimples.Count; ++i)
        {
            m_SkillSimples[i].NowID = 0;
            m_SkillSimples[i].bShow = false;
        }

        for (int i = 0; i < m_Effects.Length; ++i)
        {
            m_Effects[i] = 0;
        }

        m_bEverShowRookieGuide = false;
    }

    public void SetSkillData(SkillRcvData rcvData)
    {
        if (m_SkillSimples == null)
            Init();

        // Clears every slot and effect, so IDs missing from the snapshot do not linger.
        Reset();

        // The upgrade is set before the skill IDs are applied. If the upgrading skill is already
        // in the list, UpdateSkill ends the timer and moves to the finish-wait state.
        SetUpgradingSkill(rcvData.UpgradingSkillID, rcvData.UpgradingSkillSeconds);

        for (int i = 0; i < rcvData.SkillIDs.Length; ++i)
        {
            UpdateSkill(rcvData.SkillIDs[i]);
        }
    }
    
    //UpgradeBegin or recover UpgradingSkill
    public void SetUpgradingSkill(ushort skillID, uint seconds)
    {
        m_UpgradingID = skillID;
        m_UpgradingSeconds = seconds;
    }

    //RcvFinish or RcvUpgradeFinishWait
    public void UpdateSkill(ushort newSkillID, ushort oldSkillID = 0, bool bForce = false)
    {
        Skill.Kind effectKind = Kind.None;
        // Receiving the skill that was being upgraded ends the timer and records the old and new
        // IDs.
        if (m_UpgradingID != 0 && m_UpgradingID == newSkillID)
        {
            SetUpgradingSkill(0, 0);
			m_OldSkillID = oldSkillID;
			m_NewSkillID = newSkillID;
            m_ConfirmUpgrade = SKILL_UPGRADE_NO_CONFIRM;
        }
        if (newSkillID > 0)//JustInCase: Fired when oldSkillID received but newSkillID doesn't exist
        {
            R_Skill newSkill = TableData.GetData<R_Skill>(newSkillID);
            if (newSkill == null)
            {
                return;
            }

            SkillSimple simple = m_SkillSimples.Find(delegate(SkillSimple x) { return x.MainID == newSkill.MainID; });
            // If the main skill is unknown or the ID is already held, nothing changes and effects
            // are not recomputed.
            if (simple == null || simple.NowID == newSkill.ID)
            {
                return;
            }
            
            // An empty slot always takes the new ID. A filled slot takes it only when forced or
            // when the new row has a higher Level, so a lower-level ID never downgrades a slot.
            if (simple.NowID == 0 || bForce)
            {
                simple.NowID = newSkill.ID;
            }
            else//not 0 and !force
            {
                //upgrade case will come here
                R_Skill data = TableData.GetData<R_Skill>(simple.NowID);
                if (data != null && data.Level < newSkill.Level)
                {
                    simple.NowID = newSkill.ID;
                }
            }
            effectKind = (Kind)newSkill.Kind;
        }
        else if (oldSkillID > 0)
        {
            R_Skill oldSkill = TableData.GetData<R_Skill>(oldSkillID);
            if (oldSkill == null) return;

            SkillSimple simple = m_SkillSimples.Find( delegate(SkillSimple x) { return x.MainID == oldSkill.MainID; } );
            if (simple == null || simple.NowID == 0) return;

            simple.NowID = 0;
            effectKind = (Kind)oldSkill.Kind;
        }
        
        if (effectKind != Kind.None)
        {
            UpdateEffect(effectKind);
        }
    }
    
    //UpdateSkill() and when need, such as open the game
    private void UpdateEffect(Kind effectKind)
    {
        // Kinds outside the array are ignored.
        if ((int)effectKind >= m_Effects.Length)
        {
            return;
        }

        // Sums Effect over every held skill of this kind; for example, two held skills with Effect
        // 50 and 75 give 125.
        int effectSum = 0;
        for (int i = 0; i < m_SkillSimples.Count; ++i)
        {
            if (m_SkillSimples[i].NowID == 0) continue;

            R_Skill iData = TableData.GetData<R_Skill>(m_SkillSimples[i].NowID);
            if (iData == null) continue;

            if (iData.Kind != (int)effectKind) continue;

            effectSum += iData.Effect;
        }

        m_Effects[(int)effectKind] = effectSum;
    }
    
    private void UpdateShowNum()
    {
        if (m_SkillSimples == null)
        {
            return;
        }

        int maxExtraNum = MaxExtraSkillShowNum;
        for (int i = 0; i < m_SkillSimples.Count; ++i)
        {
            //Set true because of open the skill
            m_SkillSimples[i].bShow = ( PlayerControl.CurrentControl.PlayerData.Lv >= m_SkillSimples[i].MainOpenLv );
            
            //Extra show
            if (!m_SkillSimples[i].bShow && maxExtraNum > 0)
            {
                m_SkillSimples[i].bShow = true;
                maxExtraNum --;
            }
        }
    }

    public SkillSimple GetSkillSimple(int index)
    {
        // An index out of range returns null, which AskToUpgradeBegin treats as nothing to do.
        if (index >= 0 && index < m_SkillSimples.Count)
        {
            return m_SkillSimples[index];
        }
        return null;
    }

    public int GetSkillEffect(Kind kind)
    {
        // Kinds past the array read as 0.
        return (int)kind < m_Effects.Length ? m_Effects[(int)kind] : 0;
    }

    public int m_SkillShowNum //For List get amount
    {
        get 
		{
			if (m_SkillSimples == null)
			{
				return 0;
			}

			int showNum = 0;
			
			// bShow is refreshed against the player's current level on every read.
			UpdateShowNum();
			
            for (int i = 0; i < m_SkillSimples.Count; ++i)
            {
                if (m_SkillSimples[i].bShow)
                {
                    showNum ++;
                } 
                else
                {
                    // Counting stops at the first hidden slot. With the sorted list, that gives
                    // the unlocked slots plus up to two previews, so the level-6 example counts 4.
                    break;
                }
            }

			return showNum;
		}
    }
    
    public UpgradeState m_UpgradeState
    {
        get 
        {
            // A nonzero upgrading ID means Upgrading while time remains and UpgradeFinish once it
            // reaches 0. With no upgrade running, an unconfirmed result means UpgradeFinishWait.
            if (m_UpgradingID != 0)
            {
                return (m_UpgradingSeconds != 0) ? UpgradeState.Upgrading : UpgradeState.UpgradeFinish;
            }
            return m_ConfirmUpgrade == SKILL_UPGRADE_CONFIRM ? UpgradeState.None : UpgradeState.UpgradeFinishWait;
        }
    }

    //Ask to upgrade
    public bool CheckUpgradeNeedLevel(R_Skill data)
    {
        return PlayerControl.CurrentControl.PlayerData.Lv >= data.PlayerLVLimit;
    }

    //both: bCanTransDiamond true, all need false
    public bool CheckUpgradeNeedCost(R_Skill data, bool bCanTransDiamond = false)
    {
        // Both converts a coin shortfall into diamonds, so only the combined diamond total must be
        // covered.
        if (bCanTransDiamond)
            return GetUpgradeShortAmount(data, UpgradeCost.Both) == 0;

        return ( GetUpgradeShortAmount(data, UpgradeCost.Diamond) == 0
                && GetUpgradeShortAmount(data, UpgradeCost.Coin) == 0);
    }

    public ulong GetUpgradeShortAmount(R_Skill data, UpgradeCost costType)
    {
        ulong shortAmount = 0;
        if (data == null)
        {
            return shortAmount;
        }

        switch (costType)
        {
            case UpgradeCost.Coin:
                if (data.UpgradeNeedCoin > PlayerControl.CurrentControl.PlayerData.Coin)
                    shortAmount = data.UpgradeNeedCoin - PlayerControl.CurrentControl.PlayerData.Coin;
                break;

            case UpgradeCost.Diamond:
                if (data.UpgradeNeedDiamond > PlayerControl.CurrentControl.PlayerData.Diamond)
                    shortAmount = data.UpgradeNeedDiamond - PlayerControl.CurrentControl.PlayerData.Diamond;
                break;

            case UpgradeCost.Both: 
                // Example: needing 2000 coins while holding 500 leaves 1500 short, which converts
                // to 1 diamond. If the row also needs 10 diamonds and 8 are held, the total of 11
                // leaves 3 short.
                ulong shortCoin = GetUpgradeShortAmount(data, UpgradeCost.Coin);
                uint shortCoinTransDiamond = Diamond2CoinForShortCoin(shortCoin);
                ulong totalNeedDiamond = data.UpgradeNeedDiamond + shortCoinTransDiamond;
                if (totalNeedDiamond > PlayerControl.CurrentControl.PlayerData.Diamond)
                    shortAmount = totalNeedDiamond - PlayerControl.CurrentControl.PlayerData.Diamond;
                break;
        }

        return shortAmount;
    }

    public void AskToUpgradeBegin(int index)
    {
        SkillSimple simple = GetSkillSimple(index);
        if (simple == null)
        {
            return;
        }

        R_Skill data = null;

        //Has unlocked?
        if (simple.NowID == 0) 
        {
            data = TableData.GetData<R_Skill>(simple.MainID);
        }
        else //Find next level data
        {
            R_Skill nowData = TableData.GetData<R_Skill>(simple.NowID);
            if (nowData == null || nowData.NextLevelID == 0)
            {
                return;
            }

            //Has Level, Cost condition
            data = TableData.GetData<R_Skill>(nowData.NextLevelID);
        }

        if (data == null)
        {
            return;
        }

        if (!CheckUpgradeNeedLevel(data))
        {
            return;
        }

        // When coins or diamonds fall short, the target ID is kept for the overload without
        // parameters, and the cost-supply page is shown instead of sending.
        if (!CheckUpgradeNeedCost(data))
        {
            m_AskToUpgradeSkillID = data.ID;
            UIStation.Class<SkillUI>().m_Control.SwitchSubMenu( UI_022.PageKind.UpgradeCostSupply );
            return;
        }

        PlayerControl.CurrentControl.Send_FenvoTec_Skill_UpgradeBegin(data.ID, 1);
    }
    
    //Let user enable to transform diamond
    public void AskToUpgradeBegin()
    {
        R_Skill data = TableData.GetData<R_Skill>(m_AskToUpgradeSkillID);
        if (data == null)
        {
            return;
        }

        // This check lets missing coins be covered by diamonds; if even that falls short, the shop
        // opens.
        if (!CheckUpgradeNeedCost(data, true))
        {
            UIStation.Class<ShopUI>().Show();
            return;
        }

        PlayerControl.CurrentControl.Send_FenvoTec_Skill_UpgradeBegin(m_AskToUpgradeSkillID, 2);
    }

    public void AskToUpgradeFinish()
    {
        PlayerControl.CurrentControl.Send_FenvoTec_Skill_UpgradeFinish(m_UpgradingID);
    }

    public void AskToUpgradeCutDownTime() 
    {
        // The cost uses the seconds remaining at call time; for example, 601 seconds costs 3
        // diamonds.
        uint cutDown = Skill.CutDownTimeCostDiamond(m_UpgradingSeconds);
        if (cutDown > PlayerControl.CurrentControl.PlayerData.Diamond)
        {
            UIStation.Class<ShopUI>().Show();
            return;
        }
        
        PlayerControl.CurrentControl.Send_FenvoTec_Skill_UpgradeCutDownTime(m_UpgradingID);
    }

    public bool CheckNeedRookieGuide()
    {
        if (PlayerControl.GetStateSign((int)ePlayerStateSign.RookieSkill))
            return false;

        if (m_SkillSimples == null || m_SkillSimples.Count == 0)
            return false;

        // Slot 0 has the lowest unlock level, so the guide waits until the first skill can be
        // unlocked.
        if (PlayerControl.CurrentControl.PlayerData.Lv < m_SkillSimples[0].MainOpenLv)
            return false;

		if (m_bEverShowRookieGuide) 
		{
			return false;  
		}

        return true;
    }

    public void CheckAndBeginRookieGuide()
    {
        if (CheckNeedRookieGuide())
        {
            UIStation.Class<MaskUI>().StartMask(UI_Mask.eMaskType.Skill);
            // This flag keeps the guide from starting again until Reset runs during the next
            // SetSkillData.
            m_bEverShowRookieGuide = true;
        }
    }

    //Util
    public static string SecondsToString(uint totalSeconds)
    {
        uint seconds, minutes, hours;
        seconds = totalSeconds % 60;
        minutes = (totalSeconds / 60) % 60;
        // Hours are not wrapped: 3725 seconds gives 01:02:05, and 90000 gives 25:00:00.
        hours = totalSeconds / 3600;

        return String.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }
     
    public static uint CutDownTimeCostDiamond(uint totalSeconds)
    {
        // Dividing by a float constant keeps the fraction, so the result rounds up: 300 seconds
        // gives 1 and 301 gives 2.
        return Convert.ToUInt32( Math.Ceiling(totalSeconds / PerDiamondCutDownSeconds) );
    }

    //For shortCoin on upgrade show, and for data.upgradeCost >= UInt32.Max
    public static uint Diamond2CoinForShortCoin(ulong shortCoin)
    {
        // Decimal division keeps large ulong shortfalls exact before rounding up, so 1680 gives 1
        // and 1681 gives 2. Convert.ToUInt32 throws OverflowException if the quotient exceeds the
        // uint range.
        return Convert.ToUInt32( Math.Ceiling( (decimal)shortCoin / 1680m ) );
    }

    public static string GetDescriptionWithEffect(R_Skill descSkill, ushort effectValue, bool bLineFeed = false)
    {
        if (descSkill == null)
        {
            return string.Empty;
        }

        string line = bLineFeed ? "\n" : string.Empty;
        // effectValue counts tenths of a percent, so 125 renders as +12.5%.
        return descSkill.Description + line + "+" + (effectValue / 10.0f).ToString() + "%";
    }
}
