/// <summary>
/// Head picture id passed for a stage boss: with Enemy the boss's own icon is shown.
/// </summary>
public enum eEventHeadType
{
    Enemy = 0,
}
