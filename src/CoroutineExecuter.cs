/*
 * Builds and steps trees of coroutines: CoroutineBase wraps a plain IEnumerator, OrderedCoroutine
 * runs two children one after the other, GroupedCoroutine runs two side by side, and the / and +
 * operators combine them into a CoroutineExecuter whose Update advances the whole tree one step.
 * Inside ordered and grouped coroutines, a yielded IEnumerator runs to its end before its parent
 * resumes, a yielded int waits that many frames through WaitFrames, and a yielded float waits that
 * many seconds through WaitSeconds, both read from Unity's Time. Any other yielded value, null
 * included, lasts one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 協同管理
/// </summary>
public class CoroutineExecuter
{
    /// <summary>
    /// Root of the tree; Update and IsDone go straight to it.
    /// </summary>
    ICoroutineBase _coroutine;
    /// <summary>
    /// 初始化建立一個群體協同
    /// </summary>
    public CoroutineExecuter()
    {
        // With both branches empty, this group combined through + or / adds no steps of its own to
        // the result.
        _coroutine = new GroupedCoroutine();
    }

    /// <summary>
    /// 透過一個協同建立執行器
    /// </summary>
    /// <param name="coroutine"></param>
    public CoroutineExecuter(ICoroutineBase coroutine)
    {
        _coroutine = coroutine;
    }

    /// <summary>
    /// 透過現有的2個執行器來群體運作
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    public CoroutineExecuter(CoroutineExecuter former, ICoroutineBase latter)
    {
        // Wraps the existing root as one branch, so the result steps it and latter together.
        _coroutine = new GroupedCoroutine(former._coroutine, latter);
    }

    public static GroupedCoroutine Instance = new GroupedCoroutine();

    public bool IsDone
    {
        get { return _coroutine.IsDone; }
    }

    /// <summary>
    /// Advances one step per call; WaitFrames and WaitSeconds only see frames and time that pass
    /// between calls, so a 3-frame wait takes 3 frames when Update runs once per frame.
    /// </summary>
    public void Update()
    {
        _coroutine.MoveNext();
    }

    /// <summary>
    /// 順序執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator /(CoroutineExecuter former, CoroutineExecuter latter)
    {
        // The operators pass the roots, not the executers, so the operands keep sharing those
        // nodes with the new tree, and stepping either one advances the same enumerators.
        ICoroutineBase coroutine = new OrderedCoroutine(former._coroutine, latter._coroutine);
        return new CoroutineExecuter(coroutine);
    }

    /// <summary>
    /// 順序執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator /(CoroutineExecuter former, ICoroutineBase latter)
    {
        ICoroutineBase coroutine = new OrderedCoroutine(former._coroutine, latter);
        return new CoroutineExecuter(coroutine);
    }

    /// <summary>
    /// 群體執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator +(CoroutineExecuter former, CoroutineExecuter latter)
    {
        ICoroutineBase coroutine = new GroupedCoroutine(former._coroutine, latter._coroutine);
        return new CoroutineExecuter(coroutine);
    }

    /// <summary>
    /// 群體執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator +(CoroutineExecuter former, ICoroutineBase latter)
    {
        ICoroutineBase coroutine = new GroupedCoroutine(former._coroutine, latter);
        return new CoroutineExecuter(coroutine);
    }
}

/// <summary>
/// 協同基礎
/// </summary>
public class CoroutineBase : IEnumerator, ICoroutineBase
{
    /// <summary>
    /// Null only after the parameterless constructor; such an instance reports IsDone and yields
    /// null.
    /// </summary>
    IEnumerator _enumerator;
    bool _isDone;

    public CoroutineBase()
    {
    }

    /// <summary>
    /// 透過IEnumentor來進行建立
    /// </summary>
    /// <param name="enumerator"></param>
    public CoroutineBase(IEnumerator enumerator)
    {
        _enumerator = enumerator;
    }

    /// <summary>
    /// 是否已經結束
    /// </summary>
    public bool IsDone
    {
        get { return _enumerator == null ? true : _isDone; }
    }

    public object Current
    {
        get { return _enumerator == null ? null : _enumerator.Current; }
    }

    public void Reset()
    {
        _isDone = false;
        if (_enumerator != null)
        {
            _enumerator.Reset();
        }
    }

    /// <summary>
    /// Latches: once the wrapped enumerator ends, later calls return false without advancing it
    /// until Reset clears the flag.
    /// </summary>
    public bool MoveNext()
    {
        if (!_isDone)
        {
            _isDone = !_enumerator.MoveNext();
        }
        return !_isDone;
    }

    public void Update()
    {
        MoveNext();
    }

    /// <summary>
    /// 順序執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator /(CoroutineBase former, CoroutineBase latter)
    {
        ICoroutineBase coroutine = new OrderedCoroutine(former, latter);
        return new CoroutineExecuter(coroutine);
    }

    /// <summary>
    /// 群體執行
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    /// <returns></returns>
    public static CoroutineExecuter operator +(CoroutineBase former, CoroutineBase latter)
    {
        ICoroutineBase coroutine = new GroupedCoroutine(former, latter);
        return new CoroutineExecuter(coroutine);
    }
}

/// <summary>
/// 連貫性的協同
/// </summary>
public class OrderedCoroutine : IEnumerator, ICoroutineBase
{
    /// <summary>
    /// Kept only so Reset can rebuild the starting state.
    /// </summary>
    IEnumerator _former;
    IEnumerator _latter;
    bool _isDone;
    /// <summary>
    /// The enumerator being stepped now; _enumerators holds what resumes after it, with latter at
    /// the bottom and each suspended parent above.
    /// </summary>
    IEnumerator _enumerator;
    Stack<IEnumerator> _enumerators = new Stack<IEnumerator>(2);

    public OrderedCoroutine(IEnumerator former, IEnumerator latter)
    {
        _former = former;
        _latter = latter;

        _enumerator = former;
        _enumerators.Push(latter);
    }

    /// <summary>
    /// 是否已經結束
    /// </summary>
    public bool IsDone
    {
        get { return _isDone; }
    }

    /// <summary>
    /// 正在運作的協同
    /// </summary>
    public object Current
    {
        get { return this; }
    }

    /// <summary>
    /// 移動到下一步
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        // When the current enumerator ends, the next one is popped and advanced in the same call,
        // so moving from former to latter, or back to a parent, costs no extra step.
        if (!_isDone)
        {
            while (!_enumerator.MoveNext())
            {
                if (_enumerators.Count > 0)
                {
                    _enumerator = _enumerators.Pop();
                }
                else
                {
                    _isDone = true;
                    break;
                }
            }

            // A yielded IEnumerator is only pushed here; its first MoveNext happens on the next
            // call.
            if (!_isDone)
            {
                IEnumerator current = _enumerator.Current as IEnumerator;
                if (current != null)
                {
                    _enumerators.Push(_enumerator);
                    _enumerator = current;
                }
                else if (_enumerator is WaitFrames || _enumerator is WaitSeconds)
                {
                    // WaitFrames and WaitSeconds report an int and a float as Current, so they are
                    // caught here first; otherwise a running wait would start a new wait of its
                    // own.
                    return !_isDone;
                }
                else
                {
                    // E.g. a yield of 2 at frame 100 starts a WaitFrames stopping at 102; the
                    // parent advances again in the call at frame 102, when the wait's MoveNext
                    // fails.
                    if (_enumerator.Current is int)
                    {
                        _enumerators.Push(_enumerator);
                        _enumerator = new WaitFrames((int)_enumerator.Current);
                    }
                    else if (_enumerator.Current is float)
                    {
                        _enumerators.Push(_enumerator);
                        _enumerator = new WaitSeconds((float)_enumerator.Current);
                    }
                }
            }
        }

        return !_isDone;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Also resets both children, which must support Reset; nested enumerators started since
        // then are dropped with the stack.
        _former.Reset();
        _latter.Reset();

        _enumerators.Clear();
        _enumerators.Push(_latter);
        _enumerator = _former;

        _isDone = false;
    }
}

/// <summary>
/// 群體性的協同
/// </summary>
public class GroupedCoroutine : IEnumerator, ICoroutineBase
{
    IEnumerator _former;
    IEnumerator _latter;
    bool _isDone;

    Queue<Stack<IEnumerator>> _coroutineQueue = new Queue<Stack<IEnumerator>>(2);
    /// <summary>
    /// One stack per branch; the top is the enumerator stepped next and those below are suspended
    /// parents.
    /// </summary>
    Stack<IEnumerator>[] _coroutineStack = new Stack<IEnumerator>[2];

    /// <summary>
    /// This constructor builds two empty branches, so the group finishes on its first MoveNext.
    /// </summary>
    public GroupedCoroutine()
    {
        _former = new CoroutineBase(new ArrayList().GetEnumerator());
        _latter = new CoroutineBase(new ArrayList().GetEnumerator());
        _coroutineStack[0] = new Stack<IEnumerator>(1);
        _coroutineStack[1] = new Stack<IEnumerator>(1);
    }

    /// <summary>
    /// 建立兩個協同群體
    /// </summary>
    /// <param name="former"></param>
    /// <param name="latter"></param>
    public GroupedCoroutine(IEnumerator former, IEnumerator latter)
    {
        _former = former;
        _latter = latter;

        _coroutineStack[0] = new Stack<IEnumerator>(1);
        _coroutineStack[1] = new Stack<IEnumerator>(1);
        _coroutineStack[0].Push(_former);
        _coroutineStack[1].Push(_latter);

        _coroutineQueue.Enqueue(_coroutineStack[0]);
        _coroutineQueue.Enqueue(_coroutineStack[1]);
    }

    /// <summary>
    /// 是否已經結束
    /// </summary>
    public bool IsDone
    {
        get { return _isDone; }
    }

    /// <summary>
    /// 正在運作的協同
    /// </summary>
    public object Current
    {
        get { return this; }
    }

    /// <summary>
    /// 移動到下一步
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        // Each call advances both branches one step, former first; a branch whose stack is empty
        // is skipped, so the other keeps running until it ends too.
        if (!_isDone)
        {
            var queueCount = _coroutineQueue.Count;
            for (int i = 0; i < _coroutineStack.Length; i++)
            {
                var vStack = _coroutineStack[i];

                if (vStack.Count == 0)
                {
                    continue;
                }

                var enumerator = vStack.Pop();
                bool empty = false;
                // As in OrderedCoroutine, a finished enumerator hands over to its parent, which is
                // advanced in the same step.
                while (!enumerator.MoveNext())
                {
                    if (vStack.Count > 0)
                    {
                        enumerator = vStack.Pop();
                    }
                    else
                    {
                        empty = true;
                        break;
                    }
                }

                if (!empty)
                {
                    // The live enumerator goes back on the stack, with any nested enumerator or
                    // wait pushed above it to run from the next step.
                    vStack.Push(enumerator);
                    var current = enumerator.Current as IEnumerator;
                    if (current != null)
                    {
                        vStack.Push(current);
                    }
                    else if (enumerator is WaitFrames || enumerator is WaitSeconds)
                    {
                        // Wait objects report their own counters as Current, so they must not
                        // spawn further waits.
                        continue;
                    }
                    else
                    {
                        if (enumerator.Current is int)
                        {
                            vStack.Push(new WaitFrames((int)enumerator.Current));
                        }
                        else if (enumerator.Current is float)
                        {
                            vStack.Push(new WaitSeconds((float)enumerator.Current));
                        }
                    }
                }
            }

            // The group is done only when both branches have emptied in this step or an earlier
            // one.
            if (_coroutineStack[0].Count == 0 && _coroutineStack[1].Count == 0)
            {
                _isDone = true;
            }
        }

        return !_isDone;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        _former.Reset();
        _latter.Reset();

        _isDone = false;
        _coroutineStack[0].Clear();
        _coroutineStack[1].Clear();
        _coroutineStack[0].Push(_former);
        _coroutineStack[1].Push(_latter);

        _coroutineQueue.Clear();
        _coroutineQueue.Enqueue(_coroutineStack[0]);
        _coroutineQueue.Enqueue(_coroutineStack[1]);
    }
}

/// <summary>
/// 等待框架內到
/// </summary>
public class WaitFrames : IEnumerator
{
    int _startFrames;
    int _stopFrames;
    int _currentFrames;
    int _frames;

    /// <summary>
    /// The stop frame is fixed from Time.frameCount at construction and at each Reset; a frame
    /// count of zero or less ends on the first MoveNext.
    /// </summary>
    public WaitFrames(int frames)
    {
        _frames = frames;
        Reset();
    }

    /// <summary>
    /// Last frame number sampled by MoveNext, or 0 before the first call after a Reset.
    /// </summary>
    public object Current
    {
        get { return _currentFrames; }
    }

    /// <summary>
    /// 移動到下一步
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        _currentFrames = Time.frameCount;

        // E.g. 3 frames created at frame 100 stop at 103: MoveNext returns true at frames 100 to
        // 102 and false from 103 on.
        return Time.frameCount < _stopFrames;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        _currentFrames = 0;
        _startFrames = Time.frameCount;
        _stopFrames = Time.frameCount + _frames;
    }
}

/// <summary>
/// 等待多少時間
/// </summary>
public class WaitSeconds : IEnumerator
{
    float _startSeconds;
    float _stopSeconds;
    float _currentSeconds;
    float _seconds;

    /// <summary>
    /// Follows the same rule as WaitFrames but is measured with Time.time, so the wait tracks
    /// Unity's scaled game time.
    /// </summary>
    public WaitSeconds(float seconds)
    {
        _seconds = seconds;
        Reset();
    }

    public object Current
    {
        get { return _currentSeconds; }
    }

    /// <summary>
    /// 移動到下一步
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        _currentSeconds = Time.time;

        return Time.time < _stopSeconds;
    }

    public void Reset()
    {
        _currentSeconds = 0f;
        _startSeconds = Time.time;
        _stopSeconds = Time.time + _seconds;
    }
}
