/*
 * Wraps one WWW download for a single file path, together with the callbacks waiting on it, each
 * with its own argument. Callbacks are registered through the constructor or AddWWWReturnProces
 * and keyed by delegate equality, so each delegate appears once. Start creates the WWW and hands
 * CoroutineDoWork to CoroutinePool. That coroutine polls until the download finishes, calls every
 * callback with the same WWW, then clears the list and disposes the request. IsDone and
 * CancelProcess let the owner track and abort it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadProces
{
    private WWW _www;

    private bool _isStart = false;
    private string _loadFilePath = string.Empty;
    /// <summary>
    /// Starts with room for one entry, the callback given to the constructor.
    /// </summary>
    private List<WWWReturnProcess> _wwwReturnProcesses = new List<WWWReturnProcess>(1);

    /// <summary>
    /// 建構式
    /// </summary>
    /// <param name="filePath">檔案路徑</param>
    /// <param name="finishDelegate">檔案讀取完成執行的delegate</param>
    /// <param name="arguments">檔案讀取完成欲傳遞的參數</param>
    public LoadProces(string filePath, WWWReturnDelegate finishDelegate, object arguments)
    {
        _loadFilePath = filePath;
        AddWWWReturnProces(finishDelegate, arguments);
    }

    public string LoadFilePath
    {
        get { return _loadFilePath; }
    }

    public List<WWWReturnProcess> WWWReturnProcesses
    {
        get { return _wwwReturnProcesses; }
    }


    /// <summary>
    /// 增加finishdelegate
    /// </summary>
    /// <param name="finishDelegate"></param>
    public void AddWWWReturnProces(WWWReturnDelegate finishDelegate, object arguments)
    {
        // A repeated delegate only has its argument replaced, so it is still called once, with the
        // newest argument.
        if (_wwwReturnProcesses.Exists(delegate(WWWReturnProcess p)
        {
            return p.OnWWWReturn.Equals(finishDelegate);
        }))
        {
            for (int i = 0; i < _wwwReturnProcesses.Count; i++)
            {
                if (_wwwReturnProcesses[i].OnWWWReturn.Equals(finishDelegate))
                {
                    _wwwReturnProcesses[i].LoadArguments = arguments;
                    break;
                }
            }
        }
        else
        {
            _wwwReturnProcesses.Add(new WWWReturnProcess(finishDelegate, arguments));
        }
    }

    /// <summary>
    /// 移除finishDelegate
    /// </summary>
    /// <param name="finishDelegate"></param>
    public void RemoveWWWReturnProcess(WWWReturnDelegate finishDelegate)
    {
        _wwwReturnProcesses.RemoveAll(delegate(WWWReturnProcess p)
        {
            return p.OnWWWReturn.Equals(finishDelegate);
        });
    }

    public bool IsStart
    {
        get { return _isStart; }
    }

    public void Start()
    {
        // Repeated calls do nothing, so one process never requests its file twice.
        if (_isStart)
        {
            return;
        }
        _isStart = true;

        _www = new WWW(_loadFilePath);
        CoroutinePool.Instance.StartCoroutineEx(new RountineMethod(CoroutineDoWork));
    }

    /// <summary>
    /// routine處理讀取
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoroutineDoWork()
    {
        while (!_www.isDone)
        {
            yield return null;
        }
        // An exception from any callback is only logged; the callbacks after it and the dispose
        // below are then skipped.
        try
        {
            for (int i = 0; i < _wwwReturnProcesses.Count; i++)
            {
                if (_wwwReturnProcesses[i] == null)
                {
                    continue;
                }
                _wwwReturnProcesses[i].OnWWWReturn(_www, _wwwReturnProcesses[i].LoadArguments);
            }

            _wwwReturnProcesses.Clear();
            _www.Dispose();
            _www = null;
        }
        catch (System.Exception ex)
        {
            CommonFunction.DebugMsg(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }
        
    }

    public bool IsDone
    {
        get
        {
            // False before Start. Afterwards it is true once the WWW finishes or has been
            // released, which includes after CancelProcess.
            if(_isStart)
            {
                return (_www == null) ? true : _www.isDone;
            }
            return false;
        }
    }

    /// <summary>
    /// 取消處理
    /// </summary>
    public void CancelProcess()
    {
        CoroutinePool.Instance.StopAllCoroutineEx(this);
        _wwwReturnProcesses.Clear();
        if (_www != null)
        {
            _www.Dispose();
        }
        _www = null;
    }
}
