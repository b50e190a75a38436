using System;
using System.Collections.Generic;

/// <summary>
/// The routines CoroutinePool started from one coroutine method.
/// </summary>
public class Session
{
    public int Key;
    public object Target;
    public Delegate Method;
    public string MethodName;
    public List<CoroutineManager.CoroutineEx> RountineNode;
}
