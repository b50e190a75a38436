/// <summary>
/// Receives a notify object that NotifyResource has loaded.
/// </summary>
public interface NotifyRequester
{
    void ReturnNotify(string notifyName, object notify);
}

/// <summary>
/// A waiting request for a notify object.
/// </summary>
public struct ReqNotify
{
    public string notifyName;
    public NotifyRequester requester;
}
