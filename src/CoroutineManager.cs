/*
 * Runs iterators as Unity coroutines through one manager component. It adds per-coroutine
 * timeouts, stop requests, completion callbacks and frame-time throttling. StartCoroutineEx wraps
 * the iterator in a CoroutineEx, records it in the manager's list and starts InternalEnumerator on
 * the Singleton. InternalEnumerator steps the wrapper through CoroutineEx.MoveNext until it
 * finishes, fails, times out or is stopped, then raises the callback and drops the wrapper from
 * the list. Nested IEnumerator yields are run by the wrapper's own stack rather than handed to
 * Unity. Update resets the per-frame budget that throttling measures, and the static API needs
 * Awake to have set Singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * class CoroutineManager
 * 管理協同程式
 
 * */
public class CoroutineManager : MonoBehaviour
{
    /// <summary>
    /// Ceiling for a wrapper's postpone counter while the frame is over budget; once _delay reaches
    /// 3 it is reset to 0 and the step runs.
    /// </summary>
    private const byte max_delay = 3;

    /// <summary>
    /// _elapse is the realtimeSinceStartup taken in Update, _fpsgap is the frame length in seconds
    /// that turns throttling on, and _maxcost is the real seconds of coroutine work allowed per
    /// frame once throttling is on.
    /// </summary>
    float _elapse, _fpsgap, _maxcost;
    /// <summary>
    /// _execadj is set in Update when the last frame was longer than _fpsgap; _overtime latches
    /// once this frame's budget is spent and is cleared by the next Update.
    /// </summary>
    bool _execadj, _overtime;
    /// <summary>
    /// Live wrappers: added in StartCoroutineEx and removed by InternalEnumerator after the wrapper
    /// ends.
    /// </summary>
    List<CoroutineEx> _crouts = new List<CoroutineEx>();

    /// <summary>
    /// 物件的執行標記
    /// </summary>
    public enum CrNotifyKind
    {
        /// <summary>
        /// 尚未作用
        /// </summary>
        nkNone,
        /// <summary>
        /// 結束於正常執行
        /// </summary>
        nkOk,
        /// <summary>
        /// 結束於時限到了
        /// </summary>
        nkTimeOut,
        /// <summary>
        /// 被強制中斷，如StopAllCoroutineEx
        /// </summary>
        nkBreak,
        /// <summary>
        /// 結束於錯誤
        /// </summary>
        nkError,
    }

    /// <summary>
    /// 在Context.Invoke的結果
    /// </summary>
    internal enum CrExecKind
    {
        /// <summary>
        /// 已結束
        /// </summary>
        resBreak,
        /// <summary>
        /// 正常
        /// </summary>
        resContinue,
        /// <summary>
        /// 錯誤被中斷
        /// </summary>
        resError,
    }

    // CrExecRes -> Context.Invoke
    internal struct CrExecRes
    {
        internal CrExecKind kind;
        /// <summary>
        /// Value handed back to Unity's scheduler, or null when the step pushed a nested iterator
        /// or only resumed a stacked one.
        /// </summary>
        internal object curr;
    }

    /// <summary>
    /// 協同處理的完成通知事件原型
    /// </summary>
    public delegate void CoroutineResNotify(CoroutineManager.CoroutineEx crex, CrNotifyKind ntkind);

    /// <summary>
    /// 包含Unity原生的Coroutine
    /// </summary>
    public class CoroutineEx
    {
        internal Coroutine _crout;
        internal System.Collections.IEnumerator _enmtor;
        internal CoroutineResNotify _notify;
        internal object _custom;
        internal string _error;
        /// <summary>
        /// _timeout is an absolute Time.time deadline, 0 when none; _lastruntime is the Time.time
        /// of the latest MoveNext and feeds PendingTime.
        /// </summary>
        internal float _starttime, _timeout, _lastruntime;
        /// <summary>
        /// _stoped is a request read at the top of each InternalEnumerator pass; _ended is set only
        /// after that loop exits.
        /// </summary>
        internal bool _stoped, _ended;
        /// <summary>
        /// Number of frames this wrapper has been postponed under overtime, read by
        /// InternalEnumerator to decide the next postponement.
        /// </summary>
        internal byte _delay;

        /// <summary>
        /// Suspended outer iterators, resumed when the current nested one finishes, so nested
        /// yields run depth-first.
        /// </summary>
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();

        ~CoroutineEx()
        {
            if (_stack != null)
                _stack.Clear();
            _stack = null;

            _crout = null;
            _enmtor = null;
            _notify = null;
            _custom = null;
        }

        /// <summary>
        /// Advances the innermost iterator one step. Example: A yields B, an IEnumerator, so A is
        /// pushed and B becomes current with no value for Unity; when B ends, _enmtor is cleared,
        /// resContinue is returned, and the next call pops A and steps it.
        /// </summary>
        internal CrExecRes MoveNext()
        {
            CrExecRes re;

            re.kind = CrExecKind.resBreak;
            re.curr = null;

            _lastruntime = Time.time;

            //none running, but we has stacked yet
            if (_enmtor == null && _stack.Count > 0)
                _enmtor = _stack.Pop();

            if (_enmtor != null)
            {
                bool has_next = false;
                try
                {
                    // An exception leaves has_next false, so the finish branch below clears the
                    // iterator and keeps resError even when outer iterators are stacked.
                    has_next = _enmtor.MoveNext();
                }
                catch(Exception ex)
                {
                    re.kind = CrExecKind.resError;
                    _error = ex.Message;
                    Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
                }
                if (has_next)
                {
                    re.kind = CrExecKind.resContinue;

                    var curr = _enmtor.Current;

                    // Only plain iterators are run inline; YieldInstruction, WWW and any other
                    // value, including null, go to Unity through re.curr.
                    if (!(curr is YieldInstruction) &&
                        !(curr is WWW) &&
                        (curr is IEnumerator))
                    {
                        _stack.Push(_enmtor);
                        _enmtor = (IEnumerator)curr;
                    }
                    else
                        re.curr = curr;
                }
                else
                {
                    _enmtor = null;

                    // Only a clean finish with stacked parents continues; a clean finish with an
                    // empty stack stays resBreak, which InternalEnumerator reports as nkOk.
                    if (re.kind != CrExecKind.resError &&
                        _stack.Count > 0)
                    {
                        re.kind = CrExecKind.resContinue;
                    }
                }
            }

            return re;
        }

        /// <summary>
        /// Exceptions from the callback are logged rather than rethrown, so InternalEnumerator
        /// still goes on to remove the wrapper from the live list.
        /// </summary>
        internal void DoNotify(CrNotifyKind kd)
        {
            try
            {
                _notify(this, kd);
            }
            catch(Exception ex)
            {
                Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Unity的Route實例
        /// </summary>
        public Coroutine coroutine { get { return _crout; } }

        /// <summary>
        /// 出現錯誤時訊息
        /// </summary>
        public string error { get { return _error; } }

        /// <summary>
        /// 自訂參數物件
        /// </summary>
        public object CustomObj { get { return _custom; } }

        /// <summary>
        /// 取得目前經過時間
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                // Zero once ended, otherwise game seconds since StartCoroutineEx.
                return (_ended ? 0f : (Time.time - _starttime));
            }
        }

        /// <summary>
        /// 取得等待時間
        /// </summary>
        public float PendingTime
        {
            get
            {
                // Zero once ended, otherwise game seconds since the last step.
                return (_ended ? 0f : (Time.time - _lastruntime));
            }
        }

        /// <summary>
        /// 物件是否仍在執行
        /// </summary>
        public bool IsRunning { get { return !_ended; } }

        /// <summary>
        /// 停止物件及自動釋放
        /// </summary>
        public void Stop()
        {
            // Only sets a flag; the wrapper ends at its next InternalEnumerator check and reports
            // nkBreak.
            if (!_ended) _stoped = true;
        }
    }

    /// <summary>
    /// CoroutineManager實例
    /// </summary>
    public static CoroutineManager Singleton { get; private set; }
    public static CoroutinePool coroutinePool { get; private set; }

    /// <summary>
    /// 預設的通知執行碼
    /// </summary>
    public CoroutineResNotify default_notify;

    /// <summary>
    /// Fallback for wrappers with no callback of their own; exceptions are logged, not rethrown.
    /// </summary>
    void DoDefaultNotify(CoroutineEx cex, CrNotifyKind kd)
    {
        try
        {
            default_notify(cex, kd);
        }
        catch(Exception ex)
        {
            Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }
    }

    void Awake()
    {
        // A second manager disables itself, leaving the first as the instance that runs every
        // wrapper.
        if (Singleton != null)
        {
            this.enabled = false;
            return;
        }
        Singleton = this;
        coroutinePool = new CoroutinePool();
    }

    void Start()
    {
        _elapse = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Marks the start of this frame's budget and clears the overtime latch, so coroutines
        // resumed after Update measure their work from here.
        _elapse = Time.realtimeSinceStartup;
        _overtime = false;

        // Throttling applies only when a limit is set and the previous frame overran it; for
        // example, fps 30 gives _fpsgap of about 0.0333 s, so a 0.05 s frame turns it on.
        if (_fpsgap > 0f && Time.deltaTime > _fpsgap)
            _execadj = true;
        else _execadj = false;
    }

    void OnDesrtoy()
    {
        // Only the Singleton instance stops its coroutines and clears the shared state.
        if (this != Singleton) return;
        StopAllCoroutines();
        if (_crouts != null)
            _crouts.Clear();
        _crouts = null;
        Singleton = null;
    }

    /// <summary>
    /// Drives one wrapper. Each pass checks the stop flag and timeout, may postpone the step when
    /// the frame is over budget, and otherwise steps the wrapper and yields its value to Unity. The
    /// exit kind starts as nkBreak, so leaving through _stoped reports a break.
    /// </summary>
    IEnumerator InternalEnumerator(CoroutineEx
        cex)
    {
        var kd = CrNotifyKind.nkBreak;

        while(!cex._stoped)
        {
            if (cex._timeout > 0f && Time.time > cex._timeout)
            { //timeout
                kd = CrNotifyKind.nkTimeOut;
                break;
            }

            bool needdelay = false;

            // The first wrapper to find the frame's real time past _maxcost latches _overtime for
            // every wrapper running later in the same frame.
            if(_execadj && !_overtime && 
                Time.realtimeSinceStartup - _elapse > _maxcost)
            {
                _overtime = true;
            }

            // Under overtime, _delay 0 always waits and _delay 3 resets and runs; _delay 1 or 2
            // waits when a random 0..3 exceeds it. For example, _delay 1 waits on 2 or 3, half the
            // time.
            if (_overtime)
            {
                if (cex._delay >= max_delay)
                    cex._delay = 0;
                else if (cex._delay == 0)
                    needdelay = true;
                else needdelay = (cex._delay < UnityEngine.Random.Range(0, max_delay + 1));
            }

            if(needdelay)
            {
                cex._delay++;
                // Yields a frame without stepping the iterator.
                yield return null;
            }
            else
            { //invoke
                CrExecRes res = cex.MoveNext();
                if (res.kind == CrExecKind.resContinue)
                    yield return res.curr;
                else
                {
                    // resBreak means the whole iterator chain finished and is reported as nkOk;
                    // resError reports nkError.
                    if (res.kind == CrExecKind.resBreak)
                        kd = CrNotifyKind.nkOk;
                    else kd = CrNotifyKind.nkError;
                    break;
                }
            }
        }

        cex._ended = true;

        // The wrapper's own callback takes precedence; default_notify runs only when it is null.
        if (cex._notify != null)
            cex.DoNotify(kd);
        else if (default_notify != null)
            DoDefaultNotify(cex, kd);

        _crouts.Remove(cex);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor)
    {
        return StartCoroutineEx(enumtor, null, null, 0f);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <param name="timeout">限制執行的秒數</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, float timeout)
    {
        return StartCoroutineEx(enumtor, null, null, timeout);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <param name="notify">CoroutineResNotify實例</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor,
        CoroutineResNotify notify)
    {
        return StartCoroutineEx(enumtor, notify, null, 0f);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <param name="notify">CoroutineResNotify實例</param>
    /// <param name="timeout">限制執行的秒數</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor,
        CoroutineResNotify notify, float timeout)
    {
        return StartCoroutineEx(enumtor, notify, null, timeout);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <param name="notify">CoroutineResNotify實例</param>
    /// <param name="custom">自訂參數物件</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor,
        CoroutineResNotify notify, object custom)
    {
        return StartCoroutineEx(enumtor, notify, custom, 0f);
    }

    /// <summary>
    /// 啟動可監控的協同物件
    /// </summary>
    /// <param name="enumtor">IEnumerator實例</param>
    /// <param name="notify">CoroutineResNotify實例</param>
    /// <param name="custom">自訂參數物件</param>
    /// <param name="timeout">限制執行的秒數</param>
    /// <returns>CoroutineEx實例</returns>
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor,
        CoroutineResNotify notify, object custom, float timeout)
    {
        // Timeout is turned into an absolute deadline; zero or negative means none.
        CoroutineEx crex = new CoroutineEx();
        crex._enmtor = enumtor;
        crex._custom = custom;
        crex._notify = notify;
        crex._starttime = Time.time;
        if(timeout > 0f)
        {
            crex._timeout = Time.time + timeout;
        }

        // Added before StartCoroutine because Unity runs the coroutine to its first yield inside
        // that call, so a wrapper that finishes at once is removed from the list rather than left
        // in it.
        Singleton._crouts.Add(crex);
        crex._crout = Singleton.StartCoroutine(Singleton.InternalEnumerator(crex));

        return crex;
    }

    /// <summary>
    /// 取得目前這類物件的數量
    /// </summary>
    public static int CoroutineCount { get { return Singleton._crouts.Count; } }

    /// <summary>
    /// 物件是否仍存在
    /// </summary>
    /// <param name="cex">CoroutineEx實例</param>
    /// <returns></returns>
    public static bool IsExists(CoroutineEx cex)
    {
        // Membership by reference in the live list; false once the wrapper has ended and been
        // removed.
        int index = Singleton._crouts.IndexOf(cex);
        return (index >= 0);
    }

    /// <summary>
    /// 設定場景主持續呼叫處理的fps和執行時間
    /// </summary>
    /// <param name="fps">frame rate</param>
    /// <param name="maxcost">執行時間，設0則表示停用</param>
    public static void SetCostTimeLimit(int fps, float maxcost)
    {
        // Zero or negative for either argument turns throttling off. Example: fps 60 with maxcost
        // 0.01 throttles after frames longer than about 16.7 ms and then allows 10 ms of real time
        // per frame for steps.
        if (fps <= 0 || maxcost <= 0f)
        {
            Singleton._fpsgap = 0f;
            Singleton._maxcost = 0f;
        }
        else
        {
            Singleton._fpsgap = (1f / (float)fps);
            Singleton._maxcost = maxcost;
        }
    }

    /// <summary>
    /// 停止目前全部的物件
    /// </summary>
    public static void StopAllCoroutineEx()
    {
        // Only flags each wrapper and leaves the list unchanged while it is iterated; each wrapper
        // ends on its own next pass.
        foreach(CoroutineEx cr in Singleton._crouts)
        {
            cr.Stop();
        }
    }

    /// <summary>
    /// 停止指定的自訂參數物件的所有實例
    /// </summary>
    /// <param name="custom"></param>
    public static void StopAllCustomCoroutineEx(object custom)
    {
        // Matches CustomObj by reference; a null key stops nothing.
        if (custom == null) return;
        foreach (CoroutineEx cr in Singleton._crouts)
        {
            if (cr.CustomObj == custom)
                cr.Stop();
        }
    }
}
