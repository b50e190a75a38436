using System.Collections.Generic;

/// <summary>
/// Delivers events by name to their listeners: TriggerEvent at once, QueueEvent in the next
/// Update.
/// </summary>
public class GameEventManager : UnitySingletonPersistent<GameEventManager>
{
    private readonly Dictionary<string, List<IEventListener>> _listeners = new Dictionary<string, List<IEventListener>>();
    private readonly Queue<IEvent> _queue = new Queue<IEvent>();

    /// <summary> False if the listener was already registered for the event. </summary>
    public bool AddListener(IEventListener listener, string eventName)
    {
        if (listener == null || string.IsNullOrEmpty(eventName))
        {
            return false;
        }
        List<IEventListener> list;
        if (!_listeners.TryGetValue(eventName, out list))
        {
            list = new List<IEventListener>();
            _listeners.Add(eventName, list);
        }
        if (list.Contains(listener))
        {
            return false;
        }
        list.Add(listener);
        return true;
    }

    /// <summary> False if the listener was not registered for the event. </summary>
    public bool DetachListener(IEventListener listener, string eventName)
    {
        List<IEventListener> list;
        if (listener == null || eventName == null || !_listeners.TryGetValue(eventName, out list))
        {
            return false;
        }
        return list.Remove(listener);
    }

    public bool QueueEvent(IEvent evt)
    {
        if (evt == null)
        {
            return false;
        }
        _queue.Enqueue(evt);
        return true;
    }

    /// <summary> Delivers the event now; false if nobody listens for it. </summary>
    public bool TriggerEvent(IEvent evt)
    {
        List<IEventListener> list;
        if (evt == null || !_listeners.TryGetValue(evt.GetName(), out list) || list.Count == 0)
        {
            return false;
        }
        // A copy, because a listener may detach itself while handling the event.
        foreach (IEventListener listener in list.ToArray())
        {
            listener.HandleEvent(evt);
        }
        return true;
    }

    private void Update()
    {
        // Events queued by handlers wait for the next frame.
        for (int count = _queue.Count; count > 0; --count)
        {
            TriggerEvent(_queue.Dequeue());
        }
    }
}
