using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 透過WWW從網址載入 AssetBundle 的測試工具
/// ※直接使用WWW載入遠端物件仍是動態物件
/// </summary>
public class AssetLoadTool : MonoBehaviour
{
    /// <summary>
    /// The parent for every object LoadUI creates; it is created on first use.
    /// </summary>
    private GameObject target;
    private List<GameObject> _prefabList = new List<GameObject>();
    private List<AssetBundle> _assetBundleList = new List<AssetBundle>();
    /// <summary>
    /// The pending UnloadUnusedAssets request, checked so that a new one is not started while one
    /// is still running.
    /// </summary>
    private AsyncOperation asyncOperation;

    private string _prefabURL = @"file://D:\Projects\BRIDATO\BRIDATO-Client-1\LocalData\Bridato\AssetBundle\Windows\UI\SmallLearnCardVX.unity3d";
    private string _inputURL = @"file://D:\Projects\EVLALIO\EVLALIO-Client-1\LocalData\Bridato\AssetBundle\Windows\UI\new01ui.unity3d";
    /// <summary>
    /// The time of the last sweep; Update runs the next one five seconds later.
    /// </summary>
    private DateTime collectTime = DateTime.Now;

    /// <summary>
    /// 從網址讀取 AssetBundle 建立Prefab緩存
    /// </summary>
    /// <param name="url"></param>
    private IEnumerator LoadPrefab(string url)
    {
        string prefabName = Path.GetFileNameWithoutExtension(url);
        // Matches the file name without its extension against cached prefab names, so
        // "…/Card.unity3d" is skipped once a prefab named "Card" is cached.
        if (_prefabList.FindIndex(it => it.name == prefabName) >= 0)
        {
            yield break;
        }

        // 非同步讀取資料
        WWW prefabLoader = new WWW(url);
        yield return prefabLoader;

        // 取得資料內容
        GameObject prefabObject = prefabLoader.assetBundle.Load(prefabLoader.assetBundle.mainAsset.name) as GameObject;

        // The bundle is kept open and listed rather than unloaded, so the prefab loaded from it
        // stays usable.
        _assetBundleList.Add(prefabLoader.assetBundle);
        prefabLoader.Dispose();

        _prefabList.Add(prefabObject);
        // Drops null entries, including a failed GameObject cast; Unity's null check also drops
        // destroyed prefabs.
        _prefabList.RemoveAll(it => it == null);
    }

    /// <summary>
    /// 從網址讀取 AssetBundle
    /// </summary>
    /// <param name="url"></param>
    private IEnumerator LoadUI(string url)
    {
        // 非同步讀取資料（要做快取，否則記憶體會爆掉）
        WWW loader = new WWW(url);
        yield return loader;

        // 物件父類（用來做快取）
        if (target == null)
        {
            // Created once and then reused as the parent of every later instance.
            target = new GameObject("ObjectRoot");
            target.transform.localPosition = Vector3.zero;
            target.transform.localEulerAngles = Vector3.zero;
            target.transform.localScale = Vector3.one;
        }

        // 初始化資料
        GameObject obj = UnityEngine.Object.Instantiate(loader.assetBundle.Load(loader.assetBundle.mainAsset.name)) as GameObject;

        // 父類指向
        obj.transform.parent = target.transform;

        // 刪除資料，這邊要特別注意建立出來的物件是否是同一個實體，如果有物件共用的話就無法刪除了 (參數true會將實體一起刪除)
        loader.assetBundle.Unload( false );
    }

    /// <summary>
    /// 系統呼叫方法
    /// </summary>
    private void OnGUI()
    {
        // 標籤文字
        GUI.Label(new Rect(10, 10, 100, 25), "資源路徑(Prefab)");

        // 文字輸入框
        _prefabURL = GUI.TextArea(new Rect(10, 35, 700, 25), _prefabURL);

        // 開啟播放程序按鈕
        if (GUI.Button(new Rect(10, 65, 60, 25), "載入") && !string.IsNullOrEmpty(_prefabURL))
        {
            // Each click starts a separate coroutine, so repeated clicks can load in parallel.
            StartCoroutine(LoadPrefab(_prefabURL));
        }

        //-----------------------------

        // 標籤文字
        GUI.Label(new Rect(10, 110, 100, 25), "資源路徑(UI)");

        // 文字輸入框
        _inputURL = GUI.TextArea(new Rect(10, 135, 700, 25), _inputURL);

        // 開啟播放程序按鈕
        if (GUI.Button(new Rect(10, 165, 60, 25), "載入") && !string.IsNullOrEmpty(_inputURL))
        {
            // LoadUI has no duplicate check, so each click adds another instance under ObjectRoot.
            StartCoroutine(LoadUI(_inputURL));
        }
    }

    private void Update()
    {
        // Fires on the first frame at or after collectTime plus 5 s of wall-clock time.
        if (DateTime.Now >= collectTime.AddSeconds(5))
        {
            // A new unload starts only when none is pending, while GC.Collect still runs on every
            // sweep.
            if (asyncOperation == null || asyncOperation.isDone)
            {
                // AssetBundle回收
                asyncOperation = Resources.UnloadUnusedAssets();
                Debug.Log("資源回收");
            }

            // GC回收
            GC.Collect();
            // Reset after the sweep, so the next interval counts from now.
            collectTime = DateTime.Now;

            Debug.Log("垃圾回收：" + collectTime);
        }
    }

    private void OnApplicationQuit()
    {
    }
}
