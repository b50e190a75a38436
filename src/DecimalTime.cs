/// <summary>
/// Holds a calendar time as separate fields: a ushort year, then byte month, day, hour, minute and
/// second.
/// </summary>
public struct DecimalTime
{
    public ushort Year;
    public byte Mon;
    public byte Day;
    public byte Hour;
    public byte Min;
    public byte Sec;
}
