/*
 * Wraps a list as a first-in, first-out queue: items are appended and Dequeue removes the oldest.
 * Reads and removals on an empty list, a missing item or a bad index return default(T) instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

class PriorityQueue<T>
{
    System.Collections.Generic.List<T> _list;

    public PriorityQueue()
    {
        _list = new System.Collections.Generic.List<T>();
    }
    ~PriorityQueue()
    {
        Clear();
    }

    /// <summary>
    /// Appends to the end, so items come out in insertion order.
    /// </summary>
    public void Enqueue(T item, int priority)
    {
        _list.Add(item);
    }

    public T Dequeue()
    {
        if (_list.Count == 0)
            return default(T);

        T res = _list[0];
        _list.RemoveAt(0);
        return res;
    }

    /// <summary>
    /// Removes the first item equal to specificValue, found with List.IndexOf, wherever it sits.
    /// </summary>
    public T Dequeue(T specificValue)
    {
        int index = _list.IndexOf(specificValue);

        if (index < 0)
            return default(T);

        T res = _list[index];
        _list.RemoveAt(index);

        return res;
    }

    public T Front
    {
        get
        {
            try
            {
                if (_list.Count == 0)
                    return default(T);
                return _list[0];
            }
            catch
            {
                return default(T);
            }

        }
    }

    /// <summary>
    /// Out-of-range indexes return default(T).
    /// </summary>
    public T Item(int index)
    {
        if (index >= _list.Count || index < 0)
            return default(T);

        T res = _list[index];
        return res;
    }

    public int Count { get { return _list.Count; } }

    public void Clear()
    {
        if (_list != null)
        {
            _list.Clear();
        }
    }
}
