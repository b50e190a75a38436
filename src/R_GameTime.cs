/// <summary>
/// Game time row held by PlayerControl.GameTime; no code reads a field of it.
/// </summary>
public class R_GameTime
{
}
