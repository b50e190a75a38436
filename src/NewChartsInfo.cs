/// <summary>
/// Data holder for one chart entry: name, FB ID, rank, icon, times, score, passes.
/// </summary>
public class NewChartsInfo {
    public string mName;
    public string mFBID;
    public ushort mTitleNameID;
    public uint mRankNo;
    public ushort mHeadIcon;
    public uint mSpendTime;
    public uint mScore;
    public DecimalTime FinishTime;
    public uint PassNum;
}
