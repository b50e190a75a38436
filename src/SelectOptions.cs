/// <summary>
/// Answer the player picked on the chamber's answer pad, as HasTicket keeps it; None before a pick.
/// The values are the byte C:4-5 sends: the pads' "Button A".."Button D" (the doors use A..C), 0 for no answer.
/// </summary>
public enum SelectOptions
{
    None = 0,
    A = 1,
    B = 2,
    C = 3,
    D = 4,
}
