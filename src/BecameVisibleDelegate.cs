/// <summary>
/// Takes no arguments and returns nothing, so handlers are not told which object changed.
/// </summary>
public delegate void BecameVisibleDelegate();
