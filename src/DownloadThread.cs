/*
 * Queues file downloads by relative path and fetches them with WWW, up to eight at a time, passing
 * each result, good or failed, to OnCallback. DownloadProcess is a coroutine: it first unloads
 * unused assets and collects garbage, then loops until the queue is empty. Each pass starts a
 * request for the next queued element when fewer than eight are active, handles finished requests
 * in index order, and sometimes repeats the cleanup. The queue and loader lists stay aligned by
 * index, so _queue[i] is served by loaders[i]. BundleInfo and BundleListFormat are plain data
 * holders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BundleInfo
{
    public char Pack;
    public int VerNum;
    public string FilePath;
    public int FileSize;
}

public class BundleListFormat
{
    public int version;
    public List<BundleInfo> bundles = new List<BundleInfo>();
    public Dictionary<string, BundleInfo> dict = new Dictionary<string, BundleInfo>();
}

public class DownloadElement
{
    public string filePath;    
    public byte[] bytes;
    public string error;
}

public class Downloader
{
    /// <summary>
    /// Maximum simultaneous WWW requests.
    /// </summary>
    const byte MaxQueue = 8;
    List<DownloadElement> _queue = new List<DownloadElement>();    
    /// <summary>
    /// Paths currently queued; a path leaves this set only when its download succeeds, so it can be
    /// requested again afterwards.
    /// </summary>
    HashSet<string> _requests = new HashSet<string>();
    public bool IsDone { get { return _queue.Count <= 0; } }
    public int Count { get { return _queue.Count; } }
    public Action<DownloadElement> OnCallback;

    /// <summary>
    /// Waits for Resources.UnloadUnusedAssets to finish, then forces a garbage collection and waits
    /// one more frame.
    /// </summary>
    public static IEnumerator UnloadUnusedAssetsAndCollect()
    {        
        AsyncOperation async = Resources.UnloadUnusedAssets();
        while (!async.isDone)
        {
            yield return null;
        }
        GC.Collect();
        yield return null;

        CommonFunction.DebugMsg("記憶體清理完成");
    }


    public IEnumerator DownloadProcess()
    {        
        yield return GameLaunchTask.Instance.StartCoroutine(UnloadUnusedAssetsAndCollect());

        DateTime startTime = System.DateTime.Now;        
        List<WWW> loaders = new List<WWW>(MaxQueue);
        int accNum = 0;
        float executeUnloadTime = 0.0f;
        while (_queue.Count > 0)
        {
            // At most one request starts per pass, for queue index loaders.Count, which keeps both
            // lists aligned.
            if (_queue.Count > loaders.Count && loaders.Count < MaxQueue)
            {
                var loadIndex = loaders.Count;
                string filePath = _queue[loadIndex].filePath;
                string url = Client.FileServerIP + EncodeUrl(filePath);
                CommonFunction.DebugMsg("要求下載路徑：" + url);
                WWW www = new WWW(url);
                loaders.Add(www);
            }

            for (int i = 0; i < loaders.Count; i++)
            {
                var www = loaders[i];
                if (!www.isDone)
                    continue;

                yield return www;

                var filePath = _queue[i].filePath;

                // A failed or empty result is reported with its error, then the same path is
                // requested again in slot i, so the element stays queued.
                if (www.error != null || www.bytes == null || www.bytes.Length < 0)
                {
                    if (www.error != null)
                    {
                        Debug.LogError("下載發生錯誤：" + www.url +  "\n" + www.error);
                    }
                    else
                        Debug.LogError("下載發生錯誤：" + www.url);

                    _queue[i].bytes = www.bytes;
                    _queue[i].error = www.error;
                    if (OnCallback != null)
                        OnCallback(_queue[i]);                    

                    www.Dispose();
                    var url = Client.FileServerIP + EncodeUrl(filePath);
                    CommonFunction.DebugMsg("重新要求下載路徑：" + url);
                    www = new WWW(url);
                    loaders[i] = www;
                }
                else
                {
                    CommonFunction.DebugMsg("完成下載：" + _queue[i].filePath);
                    _queue[i].bytes = www.bytes;
                    _queue[i].error = www.error;
                    if (OnCallback != null)
                        OnCallback(_queue[i]);
                    _requests.Remove(filePath);
                    // The element and its loader are removed together, and i steps back so the
                    // entry shifted into slot i is checked next.
                    _queue.RemoveAt(i);
                    loaders.RemoveAt(i);
                    i--;
                    www.Dispose();
                }

                // Each handled result adds one to accNum and the frame delta to executeUnloadTime;
                // cleanup runs once both reach 8 results and 1 second.
                accNum += 1;
                executeUnloadTime += Time.deltaTime;

                if (accNum >= MaxQueue && executeUnloadTime >= 1.0f)
                {
                    accNum = 0;
                    executeUnloadTime = 0.0f;                    
                    yield return GameLaunchTask.Instance.StartCoroutine(UnloadUnusedAssetsAndCollect());
                }

                    
            }
            // Waits until the next frame before the next pass.
            yield return 1;
        }

        // Runs a last cleanup if results arrived since the previous one.
        if (accNum != 0)
        {            
            yield return GameLaunchTask.Instance.StartCoroutine(UnloadUnusedAssetsAndCollect());
        }

        DateTime endTime = System.DateTime.Now;
        TimeSpan totalTime  = endTime - startTime;
        Debug.Log("下載檔案完成" + "  開始時間=" + startTime + "  結束時間="+endTime+"  耗時="+totalTime);
    }

    /// <summary>
    /// Prefixes the path with the app version and an Android segment, then appends App.fileGuid as
    /// a query, joined with '&amp;t=' when the path already holds a '?'.
    /// </summary>
    public static string EncodeUrl(string filePath)
    {
        var ret = "QueenChamber/" + AppSettings.MainVersion + "/Android/" + filePath;
        if (filePath.IndexOf('?') < 0)
            return ret + string.Format("?{0}", App.fileGuid);
        else return ret + string.Format("&t={0}", App.fileGuid);
    }

    /// <summary>
    /// Same as EncodeUrl without the platform segment.
    /// </summary>
    public static string EncodeUploadUrl(string filePath)
    {
        var ret = "QueenChamber/" + AppSettings.MainVersion + "/" + filePath;
        if (filePath.IndexOf('?') < 0)
            return ret + string.Format("?{0}",App.fileGuid);
        else return ret + string.Format("&t={0}", App.fileGuid);
    }

    public void AddRequest(string filePath)
    {
        // HashSet.Add returns false for a pending path, so a duplicate request is dropped.
        if (_requests.Add(filePath))
        {
            var param = new DownloadElement();
            param.filePath = filePath;
            _queue.Add(param);
        }
    }

    public void AddRequest(DownloadElement param)
    {
        if (_requests.Add(param.filePath))
        {
            _queue.Add(param);
        }
    }
}
