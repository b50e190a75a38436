/// <summary>
/// Ticket state ChamberTicket derives from an installed sponsor app; None means no app.
/// </summary>
public enum InstallStateType
{
    None = 0,
}
