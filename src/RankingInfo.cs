/*
 * Holds one row of ranking data received from the server, including the viewer's own ranks on each
 * board.
 */
using System;
using UnityEngine;

public class RankingInfo
{
    public string mName;
    public string mFBID;
    public UInt16 mTitleNameID;
    public byte mRankNo; // 玩家排名
    public ushort mHeadIcon; // 玩家圖片
    public UInt32 mSpendTime;// 花費時間
    public UInt32 mWinRate;  // 勝率
    public UInt32 mAnswer;   // 答對數
    public UInt16 mLevel;    // 等級
    public ulong mCoinNum;   // 金幣
    public UInt32 mMyFBRankNo; //自己FB排名
    public UInt32 mMyAnswerRankNo; //自己答題排名
    public UInt32 mMyLevelRankNo; //自己等級排名
    public UInt32 mMyCoinRankNo; //自己金幣排名

    /// <summary>
    /// Formats only the name, ids, rank, icon, spend time and win rate, not the other fields.
    /// </summary>
    public override string ToString() {
        return string.Format("[RankingInfo] mName = {0},mFBID = {1},mTitleNameID = {2},mTitleNameID = {2},mRankNo = {3},mHeadIcon = {4},mSpendTime = {5},mWinRate = {6}", mName, mFBID,mTitleNameID,mRankNo, mHeadIcon, mSpendTime, mWinRate);
    }
}
