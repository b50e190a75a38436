/// <summary>
/// How MessageUI shows a short message: Move floats it across the screen and fades it.
/// </summary>
public enum eMessageUIType
{
    Move,
}
