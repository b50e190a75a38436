using System.Collections;

/// <summary>
/// A coroutine step list that reports when it has finished.
/// </summary>
public interface ICoroutineBase : IEnumerator
{
    bool IsDone { get; }
}
