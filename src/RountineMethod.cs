/*
 * Declares only delegate types, one per argument count, told apart by their generic arity, so a
 * method with zero to eight parameters converts to the one that matches it and keeps each
 * argument's type.
 */
using System.Collections;

/// <summary>
/// Coroutine methods CoroutinePool starts, with up to eight arguments.
/// </summary>
public delegate IEnumerator RountineMethod();
public delegate IEnumerator RountineMethod<T1>(T1 arg1);
public delegate IEnumerator RountineMethod<T1, T2>(T1 arg1, T2 arg2);
public delegate IEnumerator RountineMethod<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
public delegate IEnumerator RountineMethod<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
public delegate IEnumerator RountineMethod<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
public delegate IEnumerator RountineMethod<T1, T2, T3, T4, T5, T6>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
public delegate IEnumerator RountineMethod<T1, T2, T3, T4, T5, T6, T7>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7);
public delegate IEnumerator RountineMethod<T1, T2, T3, T4, T5, T6, T7, T8>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8);
