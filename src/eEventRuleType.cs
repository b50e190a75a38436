/// <summary>
/// Rule page EventRuleUI shows: the Daren stage's, the live quiz's, or the first activity's with its schedule.
/// </summary>
public enum eEventRuleType
{
    Daren,
    Live,
    Activity01,
}
