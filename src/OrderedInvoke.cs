using System;
using System.Collections.Generic;

/// <summary>
/// Runs queued prompts one at a time: Add runs an action at once when nothing is open, else
/// queues it; Remove closes the open one and runs the next.
/// </summary>
public class OrderedInvoke
{
    private readonly List<Action> _queue = new List<Action>();

    public void Add(Action action)
    {
        if (action == null)
        {
            return;
        }
        _queue.Add(action);
        if (_queue.Count == 1)
        {
            action();
        }
    }

    public void Remove()
    {
        if (_queue.Count == 0)
        {
            return;
        }
        _queue.RemoveAt(0);
        if (_queue.Count > 0)
        {
            _queue[0]();
        }
    }
}
