using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 管理事件處理與交換
/// </summary>
public class GameListener {
    //事件集合
    private Dictionary<int, List<object>> _allListeners = new Dictionary<int, List<object>>();
    //事件登入記錄
    private Dictionary<object, Dictionary<int, StackTrace>> _allStackTraces = new Dictionary<object, Dictionary<int, StackTrace>>();
    /// <summary> 加入事件監聽 </summary>
    /// <param name="listener">需要實作 IGameListener 接口</param>
    /// <param name="observer">事件編號</param>
    public void AddListener(object listener, GameObserver observer) {
        AddListener(listener, (int)observer);
    }
    /// <summary> 加入事件監聽 </summary>
    /// <param name="listener">需要實作 IGameListener 接口</param>
    /// <param name="observer">事件編號</param>
    public void AddListener(object listener, int observer) {
        if (listener == null) {
            return;
        }
        //事件需要實作這個接口
        if ((listener is IGameListener) == false) {
            Debug.LogError(string.Format("GameListener: `{0}` 沒有實作 IGameListener", listener.GetType().ToString()));
            return;
        }

        //創建事件記錄資訊
        List<object> observers;
        if (_allListeners.TryGetValue(observer, out observers) == false) {
            observers = new List<object>();
            _allListeners.Add(observer, observers);
        }
        // A duplicate registration of the same listener and event is ignored, so the trace
        // dictionary never receives a repeated key.
        if (observers.Contains(listener) == false) {
            observers.Add(listener);

            //創建登入資訊
            Dictionary<int, StackTrace> stackTraces;
            if (_allStackTraces.TryGetValue(listener, out stackTraces) == false) {
                stackTraces = new Dictionary<int, StackTrace>();
                _allStackTraces.Add(listener, stackTraces);
            }
            //StackTrace 可以追到上一個使用堆疊
            StackTrace newTrace = new StackTrace(1);
            stackTraces.Add(observer, newTrace);
        }
    }

    /// <summary> 移除事件監聽 </summary>
    /// <param name="listener">需要實作 IGameListener 接口</param>
    /// <param name="observer">事件編號</param>
    public void RemoveListener(object listener, GameObserver observer) {
        RemoveListener(listener, (int)observer);
    }
    /// <summary> 移除事件監聽 </summary>
    /// <param name="listener">需要實作 IGameListener 接口</param>
    /// <param name="observer">事件編號</param>
    public void RemoveListener(object listener, int observer) {
        if (listener == null) {
            return;
        }
        //移除事件記錄
        List<object> observers;
        if (_allListeners.TryGetValue(observer, out observers) && observers != null) {
            observers.Remove(listener);
            if (observers.Count <= 0) {
                // An event with no listeners left is removed, so the dictionary holds only events
                // that are in use.
                _allListeners.Remove(observer);
            }

            //移除事件登入記錄
            Dictionary<int, StackTrace> stackTraces;
            if (_allStackTraces.TryGetValue(listener, out stackTraces) && stackTraces.ContainsKey(observer)) {
                stackTraces.Remove(observer);
                if (stackTraces.Count <= 0) {
                    // A listener with no events left is dropped, so it no longer shows up in the
                    // dump.
                    _allStackTraces.Remove(listener);
                }
            }
        }
    }
    /// <summary> 傳遞事件 </summary>
    /// <param name="observer"> 事件編號 </param>
    public void Send(GameObserver observer) {
        Send((int)observer);
    }
    /// <summary> 傳遞事件 </summary>
    /// <param name="observer"> 事件編號 </param>
    public void Send(int observer) {
        List<object> observers;
        if (_allListeners.TryGetValue(observer, out observers) && observers != null) {
            // Listeners are called from a copy of the list; adding or removing one for the same
            // event inside OnMessage does not change the list being looped over.
            foreach (IGameListener listeners in observers.ToArray()) {
                if (listeners != null) {
                    //呼叫實作的內函式
                    listeners.OnMessage(observer);
                }
            }
        }
    }
    /// <summary>傾印重新登入的物件</summary>
    public void DumpUnloadInfo() {
        // Anything still here when this runs was registered and never removed, so each recorded
        // stack shows where it was added.
        if (_allListeners != null && _allListeners.Count > 0) {
            Debug.LogWarning(string.Format("{0}：觀測項目數量={1}", typeof(GameListener), _allListeners.Count));
        }
        if (_allStackTraces != null && _allStackTraces.Count > 0) {
            Debug.LogWarning(string.Format("{0}：物件參考數量={1}", typeof(GameListener), _allStackTraces.Count));
            //輸出詳細資訊，從那邊被添加進來
            foreach (Dictionary<int, StackTrace> stackTraces in _allStackTraces.Values) {
                foreach (StackTrace stackTrace in stackTraces.Values) {
                    Debug.LogWarning(string.Format("{0}：{1}", typeof(GameListener), stackTrace));
                }
            }
        }
    }
}
