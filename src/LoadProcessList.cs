/*
 * Maps each file path to its LoadProces and keeps a given callback delegate registered on at most
 * one path at a time. AddLoadProcess detaches the delegate from every entry and attaches it to the
 * requested path. It then cancels and removes any entry left with no callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoadProcessList : Dictionary<string, LoadProces>
{
    public LoadProcessList()
    {

    }

    /// <summary>
    /// 增加訂閱
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="finishDelegate"></param>
    /// <param name="arguments"></param>
    public void AddLoadProcess(string filePath, WWWReturnDelegate finishDelegate, object arguments)
    {
        // Example: delegate D waits alone on path A, and D is then requested for B. That empties
        // A, which the purge below cancels. Re-requesting D for A briefly empties A, but the
        // re-add comes before the purge, so A survives.
        RemoveWWWReturnProcess(finishDelegate);
        if (ContainsKey(filePath))
        {
            this[filePath].AddWWWReturnProces(finishDelegate, arguments);
        }
        else
        {
            Add(filePath, new LoadProces(filePath, finishDelegate, arguments));
        }
        RemoveInvalidProcess();
    }

    /// <summary>
    /// 移除無效訂閱
    /// </summary>
    public void RemoveInvalidProcess()
    {
        // Paths are collected first because the dictionary cannot be modified while its values are
        // being enumerated.
        List<string> removeProcesses = new List<string>();
        foreach (LoadProces p in Values)
        {
            if (p.WWWReturnProcesses.Count <= 0)
            {
                removeProcesses.Add(p.LoadFilePath);
            }
        }

        foreach (string filePath in removeProcesses)
        {
            this[filePath].CancelProcess();
            Remove(filePath);
        }
    }

    /// <summary>
    /// 移除process
    /// </summary>
    /// <param name="filePath"></param>
    public void RemoveLoadProcess(string filePath)
    {
        // Drops the entry without calling CancelProcess on it.
        if (ContainsKey(filePath))
        {
            Remove(filePath);
        }
    }

    /// <summary>
    /// 移除訂閱
    /// </summary>
    /// <param name="finishDelegate"></param>
    public void RemoveWWWReturnProcess(WWWReturnDelegate finishDelegate)
    {
        for (int i = 0; i < Count; i++)
        {
            this[Keys.ElementAt(i)].RemoveWWWReturnProcess(finishDelegate);
        }
    }

    /// <summary>
    /// 取出第一個process
    /// </summary>
    public LoadProces First
    {
        get
        {
            if (Count > 0)
            {
                // Dictionary does not promise an enumeration order, so this need not be the oldest
                // entry.
                string keepKey = Keys.First();
                return this[keepKey];
            }
            return null;
        }
    }
}
