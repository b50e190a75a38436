/*
 * Queues file downloads and runs at most WorkingProcessLimit of them at once. RequestFile adds a
 * callback either to the download already running for that path or to a waiting entry. It also
 * removes the same delegate from the other list, so the callback serves one request only. Each
 * Update promotes at most one waiting entry to working and starts it. It then drops working
 * entries whose download has finished; their LoadProces coroutines still deliver the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class URLFileLoader : MonoBehaviour
{
    public bool ShowWorkingQueue = false;//顯示正在讀取的檔案

    
    private LoadProcessList _waitingProcesses = new LoadProcessList();

    private LoadProcessList _workingProcesses = new LoadProcessList();

    public int WorkingProcessLimit = 4;//同時間io處理上限

    private List<string> _removeProcessFilePathList = new List<string>();//暫存要移除的file path

    private StringBuilder msgContainer = new StringBuilder();

    /// <summary>
    /// 讀取檔案
    /// </summary>
    /// <param name="filePath">檔案路徑</param>
    /// <param name="finishDelegate">讀取完成事件</param>
    /// <param name="arguments">讀取完成時要傳遞回來的參數</param>
    public void RequestFile(string filePath, WWWReturnDelegate finishDelegate, object arguments)
    {
        if (_workingProcesses.ContainsKey(filePath))
        {
            _workingProcesses.AddLoadProcess(filePath, finishDelegate, arguments);
            _waitingProcesses.RemoveWWWReturnProcess(finishDelegate);
            _waitingProcesses.RemoveInvalidProcess();
        }
        else
        {
            _waitingProcesses.AddLoadProcess(filePath, finishDelegate, arguments);
            // Removing the delegate from working entries cancels any running download left with no
            // callbacks.
            _workingProcesses.RemoveWWWReturnProcess(finishDelegate);
            _workingProcesses.RemoveInvalidProcess();
        }
    }

    void Update()
    {
        // Only one entry moves per frame, so filling four free slots takes four frames.
        if ((_workingProcesses.Count < WorkingProcessLimit)
            && (_waitingProcesses.Count > 0))
        {
            LoadProces proces = _waitingProcesses.First;
            if (!_workingProcesses.ContainsKey(proces.LoadFilePath))
            {
                _waitingProcesses.RemoveLoadProcess(proces.LoadFilePath);
                _workingProcesses.Add(proces.LoadFilePath, proces);
                proces.Start();
            }
            else
            {
                // A path that is already downloading only gains the waiting callbacks, so the file
                // is not fetched twice.
                for (int i = 0; i < proces.WWWReturnProcesses.Count; i++)
                {
                    _workingProcesses.AddLoadProcess(proces.LoadFilePath, proces.WWWReturnProcesses[i].OnWWWReturn, proces.WWWReturnProcesses[i].LoadArguments);
                }
            }
            _waitingProcesses.RemoveLoadProcess(proces.LoadFilePath);
        }

        if (_workingProcesses.Count > 0)
        {
            foreach (LoadProces p in _workingProcesses.Values)
            {
                if (p.IsDone)
                {
                    _removeProcessFilePathList.Add(p.LoadFilePath);
                }
            }
            // Paths are gathered first because entries cannot be removed while the dictionary is
            // being iterated; the list is reused each frame.
            foreach (string key in _removeProcessFilePathList)
            {
                _workingProcesses.RemoveLoadProcess(key);
            }

            _removeProcessFilePathList.Clear();
        }
    }

    void OnGUI()
    {
        if (!ShowWorkingQueue)
        {
            return;
        }

        // Resets the builder without allocating a new one.
        msgContainer.Length = 0;
        for(int i = 0; i < _workingProcesses.Count; i++)
        {
            msgContainer.Append(string.Format("{0} {1} {2}\n", _workingProcesses.ElementAt(i).Value.IsStart, _workingProcesses.ElementAt(i).Value.IsDone, _workingProcesses.ElementAt(i).Value.LoadFilePath));
        }

        GUI.TextArea(new Rect(0, 0, Screen.width / 2, Screen.height), msgContainer.ToString());
    }
}
