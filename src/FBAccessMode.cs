/// <summary>
/// Picks dynamic (0) or fixed (1) access mode for FB calls.
/// </summary>
public enum FBAccessMode
{
	FBDynamic,
	FBFixed
}
