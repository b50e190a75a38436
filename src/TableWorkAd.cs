/*
 * Work ad row: kind and ad IDs, a sign ID, a time value, explanation text, two reward kind and
 * count pairs, and Pwd and Url strings.
 */
using System;
public class TableWorkAd
{
    public UInt16 ID;
    public Byte WorkKind;
    public Byte ADID;
    public UInt16 SignID;
    public UInt32 dataTime;
    public String Explanation;
    public Byte RewardContent1;
    public UInt32 RewardNum1;
    public Byte RewardContent2;
    public UInt32 RewardNum2;
    public String Pwd;
    public String Url;
}
