/// <summary>
/// Client listener.
/// </summary>
using UnityEngine;

public class ClientListener : GameListener
{
    public ClientListener()
        : base()
    { }

    /// <summary>
    /// Casting to int puts ClientObserver values on the integer keys used by the base GameListener.
    /// </summary>
    public void AddListener(object listener, ClientObserver observer)
    {
        base.AddListener(listener, (int)observer);
    }

    public void RemoveListener(object listener, ClientObserver observer)
    {
        base.RemoveListener(listener, (int)observer);
    }

    /// <summary>
    /// Uses the same int cast as AddListener, so the observer value matches registered listeners.
    /// </summary>
    public void Send(ClientObserver observer)
    {
        base.Send((int)observer);
    }
}
