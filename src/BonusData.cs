/// <summary>
/// Kind and Amount are bytes, so one entry grants at most 255.
/// </summary>
public struct BonusData
{
    public byte Kind;
    public uint BonusID;
    public byte Amount;
}
