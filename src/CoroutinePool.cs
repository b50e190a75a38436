/*
 * Starts coroutines through CoroutineManager and groups them into sessions keyed by the delegate
 * that produced them, so they can be stopped per method or per target object. Each public start
 * goes through a typed GetSession overload. That overload finds or creates the session for the
 * delegate, runs the delegate to get its enumerator, hands the enumerator to the manager and
 * appends the returned routine to the session list. Stop calls look the session up with the same
 * GetKey search, stop every routine in it and drop the entry. Update removes sessions none of
 * whose routines still run, and the peak count is refreshed after each start.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CoroutinePool
{   
    /// <summary>
    /// Reads the pool held in CoroutineManager.coroutinePool rather than a field of this class.
    /// </summary>
    public static CoroutinePool Instance { get { return CoroutineManager.coroutinePool; } }

    /// <summary>
    /// Timeout passed to the manager by every StartCoroutineEx overload that takes no TimeOut
    /// argument.
    /// </summary>
    const float DefaultTimeOut = 0f;

    /// <summary>
    /// With a zero fps threshold SetCostTimeLimit clears both limits, so the 0.12 second budget
    /// here has no effect.
    /// </summary>
    const int _FpsThreshold = 0;
    const float _ExcuteTimeout = 0.12f;

    /// <summary>
    /// The count comes from CoroutineManager, not from the sessions held here, so it need not match
    /// the routines in _RountineEntry.
    /// </summary>
    public int RountineCount { get { return CoroutineManager.CoroutineCount; } }
    /// <summary>
    /// Written only by UpdateRoutineCount, which runs after each start, and never lowered; nothing
    /// in this class resets it.
    /// </summary>
    int _PeekRoutineCount;
    public int PeekRountineCount { get { return _PeekRoutineCount; } }
    public CoroutinePool()
    {
        // Runs on every construction of a pool, passing the two constants above to the manager.
        CoroutineManager.SetCostTimeLimit(_FpsThreshold, _ExcuteTimeout);
    }

    /// <summary>
    /// Maps a key from GetKey to the session that owns all routines started from one delegate;
    /// entries leave only through the stop methods and Update.
    /// </summary>
    Dictionary<int, Session> _RountineEntry = new Dictionary<int, Session>();

    /// <summary>
    /// Sessions are found by delegate equality, so delegates with the same target and method share
    /// one session; a new delegate whose hash code is taken gets the next free key.
    /// </summary>
    int GetKey<T>(T Method)
    {
        // Linear scan: the first session whose stored delegate equals Method wins, so lookup cost
        // grows with the number of sessions.
        foreach (var entry in _RountineEntry)
        {
            if (true == object.Equals(entry.Value.Method, Method))
                return entry.Key;
        }

        // Example: a new delegate with hash 100, while keys 100 and 101 belong to other delegates,
        // gets 102.
        int key = Method.GetHashCode();
        // At int.MaxValue the increment wraps to int.MinValue in an unchecked context and the
        // search goes on from there.
        while (true == _RountineEntry.ContainsKey(key))
            key++;
        return key;
    }

    void UpdateRoutineCount()
    {
        // Tracks the highest routine count ever seen, not the current one.
        _PeekRoutineCount = Math.Max(_PeekRoutineCount, RountineCount);
    }

    /// <summary>
    /// Finds the session for Method or creates and registers it; the Target stored here is null for
    /// static methods, and StopAllCoroutineEx relies on that to skip them.
    /// </summary>
    Session GetSession(Delegate Method)
    {
        Session session;
        var key = GetKey(Method);
        if (true == _RountineEntry.TryGetValue(key, out session))
        { return session; }

        session = new Session();
        session.Key = key;
        session.Target = Method.Target;
        session.Method = Method;
        session.MethodName = Method.Method.Name;
        session.RountineNode = new List<CoroutineManager.CoroutineEx>();

        _RountineEntry.Add(key, session);

        return session;
    }

    void ExceptionNotify(CoroutineManager.CoroutineEx crex, CoroutineManager.CrNotifyKind ntkind)
    {
    }

    /// <summary>
    /// All overloads run the method now to get its enumerator and append the new routine to the
    /// session list; callers read the last entry for the Coroutine.
    /// </summary>
    Session GetSession(RountineMethod Method, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        // The session is registered before Method runs, so if Method throws, the entry stays with
        // an empty list until Update removes it.
        Session session = GetSession((Delegate)Method);
        // Method() runs before StartCoroutineEx, so the manager receives the enumerator; the
        // CoroutineEx it returns is appended and never replaces earlier routines of the same
        // delegate.
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1>(RountineMethod<T1> Method, T1 Arg1, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2>(RountineMethod<T1, T2> Method, T1 Arg1, T2 Arg2, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3>(RountineMethod<T1, T2, T3> Method, T1 Arg1, T2 Arg2, T3 Arg3, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3, T4>(RountineMethod<T1, T2, T3, T4> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3, Arg4), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3, T4, T5>(RountineMethod<T1, T2, T3, T4, T5> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3, Arg4, Arg5), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3, T4, T5, T6>(RountineMethod<T1, T2, T3, T4, T5, T6> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3, Arg4, Arg5, Arg6), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3, T4, T5, T6, T7>(RountineMethod<T1, T2, T3, T4, T5, T6, T7> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6, T7 Arg7, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    Session GetSession<T1, T2, T3, T4, T5, T6, T7, T8>(RountineMethod<T1, T2, T3, T4, T5, T6, T7, T8> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6, T7 Arg7, T8 Arg8, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession((Delegate)Method);
        session.RountineNode.Add(CoroutineManager.StartCoroutineEx(Method(Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8), Notify, TimeOut));
        UpdateRoutineCount();
        return session;
    }

    /// <summary>
    /// Routines started here use an empty notify, so the manager's default_notify is never called
    /// for them.
    /// </summary>
    public Coroutine StartCoroutineEx(RountineMethod Method)
    {
        Session session = GetSession(Method, ExceptionNotify, DefaultTimeOut);
        // Example: starting the same delegate twice before the first routine ends leaves two
        // entries; this second call returns index 1, the routine just added.
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1>(RountineMethod<T1> Method, T1 Arg1)
    {
        Session session = GetSession(Method, Arg1, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2>(RountineMethod<T1, T2> Method, T1 Arg1, T2 Arg2)
    {
        Session session = GetSession(Method, Arg1, Arg2, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3>(RountineMethod<T1, T2, T3> Method, T1 Arg1, T2 Arg2, T3 Arg3)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3, T4>(RountineMethod<T1, T2, T3, T4> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, Arg4, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3, T4, T5>(RountineMethod<T1, T2, T3, T4, T5> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, Arg4, Arg5, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3, T4, T5, T6>(RountineMethod<T1, T2, T3, T4, T5, T6> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3, T4, T5, T6, T7>(RountineMethod<T1, T2, T3, T4, T5, T6, T7> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6, T7 Arg7)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public Coroutine StartCoroutineEx<T1, T2, T3, T4, T5, T6, T7, T8>(RountineMethod<T1, T2, T3, T4, T5, T6, T7, T8> Method, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, T5 Arg5, T6 Arg6, T7 Arg7, T8 Arg8)
    {
        Session session = GetSession(Method, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, ExceptionNotify, DefaultTimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    /// <summary>
    /// Only the parameterless delegate has an overload that forwards a caller's Notify and TimeOut.
    /// </summary>
    public Coroutine StartCoroutineEx(RountineMethod Method, CoroutineManager.CoroutineResNotify Notify, float TimeOut)
    {
        Session session = GetSession(Method, Notify, TimeOut);
        return session.RountineNode[session.RountineNode.Count - 1].coroutine;
    }

    public void StopCoroutineEx(RountineMethod Method)
    {
        // For a delegate with no session, GetKey returns a free key, so TryGetValue fails and the
        // call does nothing.
        var key = GetKey(Method);
        Session session;

        if (false == _RountineEntry.TryGetValue(key, out session))
            return;

        for(int i = 0; i < session.RountineNode.Count;i++)
        {
            session.RountineNode[i].Stop();
        }

        // Routines are only flagged to stop; the session entry is removed now while the routines
        // end on their next turn.
        session.RountineNode.Clear();
        // After removal, a later start of the same delegate creates a new session.
        _RountineEntry.Remove(key);
    }

    /// <summary>
    /// In this class, delegates with two or more parameters have no per-method stop;
    /// StopAllCoroutineEx reaches them through their target.
    /// </summary>
    public void StopCoroutineEx<T1>(RountineMethod<T1> Method)
    {
        var key = GetKey(Method);
        Session session;

        if (false == _RountineEntry.TryGetValue(key, out session))
            return;

        for (int i = 0; i < session.RountineNode.Count; i++)
        {
            session.RountineNode[i].Stop();
        }

        session.RountineNode.Clear();
        _RountineEntry.Remove(key);    
    }

    /// <summary>
    /// Works on a copy of the values so entries can be removed from the dictionary while looping.
    /// </summary>
    public void StopAllCoroutineEx(object ObjectInstance)
    {
        var EntryArray = new Session[_RountineEntry.Count];
        _RountineEntry.Values.CopyTo(EntryArray, 0);

        for(int i = 0; i < EntryArray.Length; i++)
        {
            // Static-method sessions are skipped here, so passing null as ObjectInstance stops
            // nothing.
            if (null == EntryArray[i].Target)
                continue;

            // Reference identity, not Equals: only sessions whose delegates were bound to this
            // exact object are stopped.
            if (true == object.ReferenceEquals(EntryArray[i].Target, ObjectInstance))
            {
                foreach(CoroutineManager.CoroutineEx ex in EntryArray[i].RountineNode)
                {
                    ex.Stop();
                }

                EntryArray[i].RountineNode.Clear();
                _RountineEntry.Remove(EntryArray[i].Key);
            }
        }
    }

    /// <summary>
    /// Drops sessions whose list is null or whose routines have all ended; sessions for static
    /// methods have a null target and are kept while their routines run.
    /// </summary>
    public void Update()
    {
        // Check session state
        var SessionArray = new Session[_RountineEntry.Count];
        _RountineEntry.Values.CopyTo(SessionArray, 0);

        for (int i = 0; i < SessionArray.Length; i++)
        {
            if (null == SessionArray[i].Target && null == SessionArray[i].Method)
            {
                _RountineEntry.Remove(SessionArray[i].Key);
                continue;
            }

            if (null == SessionArray[i].RountineNode)
            {
                _RountineEntry.Remove(SessionArray[i].Key);
                continue;
            }

            // A session stays while any one routine runs, and its finished routines stay in the
            // list until then; an empty list counts as not running.
            bool IsRunning = false;

            for(int j = 0; j < SessionArray[i].RountineNode.Count; j++)
            {
                if (true == SessionArray[i].RountineNode[j].IsRunning)
                {
                    IsRunning = true;
                    break;
                }
            }

            // Removing the key is the only cleanup; the routines here have already ended, so
            // nothing is stopped.
            if (false == IsRunning)
            {
                _RountineEntry.Remove(SessionArray[i].Key);
                continue;
            }
        }
    }

}
