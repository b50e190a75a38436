/// <summary>
/// Answer the player picked on the chamber's answer pad, as HasTicket keeps it; None before a pick.
/// </summary>
public enum SelectOptions
{
    None = 0,
}
