/// <summary>
/// Marks a data file as None, Num or VersionNum, valued 0 to 2.
/// </summary>
public enum DataFileKind
{
    None,
    Num,
    VersionNum
}
