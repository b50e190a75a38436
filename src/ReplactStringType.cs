/// <summary>
/// One replacement key for PlayerControl.DoReplace, e.g. "I" for the role name.
/// </summary>
public class ReplactStringType
{
    public string Type;
}
