/// <summary>
/// Pairs an observer with an integer tag. The default has a null Caller and tag zero.
/// </summary>
public struct CallerInfo
{
    public IWWWObserver Caller;
    public int CallerTag;
}
