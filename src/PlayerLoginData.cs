/*
 * Holds the player data received at login as plain public fields; nothing here checks or converts
 * the values.
 */
using UnityEngine;

//玩家登入資訊
public class PlayerLoginData
{
    public byte LoginWay;         // 1=帳號系統,2-FB
    public uint CardID;           //登入的卡號
    public string Name;           //名稱
    public ushort Lv;             //等級
    public byte Level;            //學歷
    public uint Exp;              //經驗值 舊
    public uint Diamond;          //鑽石
    public ulong Coin;            //金幣
    public uint PocketMoney;      //零用金(獎學金、獎金) 舊
    /// <summary>
    /// Holds a DateTime, a point in time, whereas RemainSec holds a count of seconds.
    /// </summary>
    public System.DateTime RemainTime;  //剩餘時間
    public ushort RemainSec;      //剩秒(到RemainSec 這時間是準的)  舊
    public uint CombatCount;      //對戰次數
    public uint WinsCount;        //獲勝次數
    public ulong AccumulateCoin;  //總獲得彩金
    public uint CorrectAns;       //答對題數
    public uint AnsTime;          //平均答題時間
    public ushort TitleName;      //稱號ID
    public ushort LevelPicID;     //學歷
    public byte DepositBonus;     //金幣以外的獎勵

    /// <summary>
    /// Writes most fields to the debug log as a side effect and returns an empty string, so the
    /// result carries no data; LoginWay, CardID, RemainTime and DepositBonus are not logged.
    /// </summary>
    public override string ToString()
    {
        CommonFunction.DebugMsg("名稱 " + Name);
        CommonFunction.DebugMsg("等級 " + Lv);
        CommonFunction.DebugMsg("學歷 " + Level);
        CommonFunction.DebugMsg("經驗值 " + Exp);
        CommonFunction.DebugMsg("鑽石 " + Diamond);
        CommonFunction.DebugMsg("金幣 " + Coin);
        CommonFunction.DebugMsg("獎學金 " + PocketMoney);
        CommonFunction.DebugMsg("剩餘秒數 " + RemainSec);
        CommonFunction.DebugMsg("戰績次數 " + CombatCount);
        CommonFunction.DebugMsg("戰勝次數 " + WinsCount);
        CommonFunction.DebugMsg("累積獎金 " + AccumulateCoin);
        CommonFunction.DebugMsg("答對題數 " + CorrectAns);
        CommonFunction.DebugMsg("平均答題時間 " + AnsTime);
        CommonFunction.DebugMsg("稱號 " + TitleName);
        CommonFunction.DebugMsg("學歷頭圖ID " + LevelPicID);
        return string.Empty;
    }
}
