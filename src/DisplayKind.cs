/// <summary>
/// A two-state flag where the default 0 is Display and 1 is Hide.
/// </summary>
public enum DisplayKind
{
	Display,
	Hide
}
