/// <summary>
/// Ticket state ChamberTicket derives from an installed sponsor app; None means no app.
/// Any other value is the ticket banner's ID (1..3), or that ID × 11 while Banner_Open_217 is 0.
/// </summary>
public enum InstallStateType
{
    None = 0,
}
