/// <summary>
/// An event of GameEventManager; listeners register for its name.
/// </summary>
public interface IEvent
{
    string GetName();
    object GetData();
}

/// <summary>
/// Receives the events it registered for with GameEventManager.AddListener.
/// </summary>
public interface IEventListener
{
    bool HandleEvent(IEvent evt);
}
