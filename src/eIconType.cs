/// <summary>
/// Tab of the head picture screen: Normal lists R_HeadIcon ids below 101, Activity the others.
/// </summary>
public enum eIconType
{
    Null = 0,
    Normal,
    Activity,
}
