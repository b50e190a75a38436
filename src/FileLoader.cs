/*
 * Runs queued read requests one at a time, but only after ResourceDownloader has finished. AddRead
 * wraps each request in a DownloadingProcess at priority 0 and queues it. Update calls Progress
 * whenever no read is running; Progress takes the front item if it has not started, forces its
 * version to -1 and runs WorkingProcess as a coroutine. That coroutine resolves the host, calls
 * Work, waits on any WWW, notifies the callers and removes the process from the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FileLoader : MonoBehaviour
{
    #region Property
    public static FileLoader Instance { get; private set; }
    #endregion

    #region Variable
    private PriorityQueue<DownloadingProcess> _ReadQueue;
    private ResourceProviderDispatcher _ProviderDispacher;
    /// <summary>
    /// Number of WorkingProcess coroutines in progress; Update starts a new read only while this is
    /// zero.
    /// </summary>
    private int _ProcessNum = 0;
    private bool _logEnable = false;
    #endregion

    #region Unity's event function
    void Awake()
    {
        Instance = this;
        _ReadQueue = new PriorityQueue<DownloadingProcess>();
        _ProviderDispacher = new ResourceProviderDispatcher();
        _ProviderDispacher.SetMobileConfig();
    }

    void Start()
    {
        Progress();
    }

    void Update()
    {
        if (!ResourceDownloader.Instance.IsDone)
        {
            return;
        }
        if (_ProcessNum < 1)
        {
            Progress();
        }
    }

    void OnDestroy()
    {
        CoroutinePool.Instance.StopAllCoroutineEx(this);
        if (_ReadQueue != null)
        {
            _ReadQueue.Clear();
        }
        _ReadQueue = null;
    }
    #endregion

    #region Function
    /// <summary>
    /// Returns false and queues nothing when caller is null.
    /// </summary>
    internal bool AddRead(ResourceType type, string resourceName, int version, IWWWObserver caller, int callerTag)
    {
        if(caller == null)
        {
            return false;
        }
        DownloadInfo info = new DownloadInfo(type, resourceName, 0, version);
        DownloadingProcess process = new DownloadingProcess(caller, callerTag, info);
        _ReadQueue.Enqueue(process, process.Priority);
        return true;
    }

    public void Progress()
    {
        if (_ReadQueue == null)
        {
            return;
        }

        if (_ReadQueue.Front == null)
        {
            return;
        }
        DownloadingProcess process = GetNotWorkingProcess();
        if (process == null)
        {
            return;
        }
        process.SetVersion(-1);
        CoroutinePool.Instance.StartCoroutineEx<DownloadingProcess>(new RountineMethod<DownloadingProcess>(WorkingProcess), process);
        process.SetWorkingFlag();	
    }

    /// <summary>
    /// With a loop bound of one, only the front queue item is examined; null is returned if that
    /// item is missing or already started.
    /// </summary>
    public DownloadingProcess GetNotWorkingProcess()
    {
        DownloadingProcess process = null;
        for (int i = 0; i < 1; i++)
        {
            process = _ReadQueue.Item(i);
            if (process == null)
            {
                continue;
            }
            if (!process.AlreadyWorked)
            {
                return process;
            }
        }
        return null;
    }

    /// <summary>
    /// Every exit path notifies the callers, dequeues the process and decrements _ProcessNum, so
    /// that Update can start the next read.
    /// </summary>
    private IEnumerator WorkingProcess(DownloadingProcess process)
    {
		_ProcessNum++;
        if (process.Info.Host == null)
        {
            process.FileHost = _ProviderDispacher.Find(process.Info.Type);
        }
        if(!process.Work())
        {
			Debug.LogError("WorkingProcess failed.");
            NotifyCaller(process);
            _ReadQueue.Dequeue(process);
            process = null;
            _ProcessNum--;
            yield break;
        }
        if (process.www != null)
        {
            // Retries without limit: each failed attempt notifies the callers with the error,
            // waits 0.1 seconds and reissues the same URL. Callers therefore get one callback per
            // failure plus one on success.
            while (true)
            {
                yield return process.www;
                if (process.www.error == null)
                {
                    break;
                }
                NotifyCaller(process);
                yield return new WaitForSeconds(0.1f);
                string url = process.www.url;
                process.www = new WWW(url);
            }
        }
        NotifyCaller(process);
        _ReadQueue.Dequeue(process);
        process = null;
		_ProcessNum--;
    }

    private void NotifyCaller(DownloadingProcess process)
    {     
        if (process == null)
        {
            CommonFunction.DebugError(" NotifyCaller ERROR");
            return;
        }
        process.NotifyCallers();
    }
    #endregion
}
