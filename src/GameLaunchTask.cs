/*
 * Runs the app's startup sequence as a chain of coroutines. Awake records the instance, loads
 * settings and starts LoadStartBackground. That coroutine shows the startup screen, reads the
 * file-server and game-server lists from Resources, then starts LoadFile. LoadFile reads the
 * shipped and saved update lists through ReadBundleList, waits for MoviePlayer, may unpack bundled
 * zip parts into persistent storage, loads fonts and UI prefabs, and finally calls StartClient.
 * Separately, moving the app to the background starts a thread that kills the process after ten
 * minutes there, unless Buying is set.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 遊戲啟動的工作
/// </summary>
public sealed class GameLaunchTask : MonoBehaviour {
    #region Core Data

    /// <summary>這一個類別的靜態參考</summary>
    public static GameLaunchTask Instance { get; private set; }

    #endregion Core Data

    /// <summary>
    /// 背景是開始前的顯示圖
    /// </summary>
    public GameObject StartBackGround { get; private set; }

    #region 檔案更新

    /// <summary>是否為更新過的資源包</summary>
    public bool IsUncompressUpdateBundle { get; private set; }

    /// <summary>有哪一些是被壓縮過的資訊</summary>
    public Dictionary<string, List<int>> ZipBundleData { get; private set; }

    /// <summary>目前最新的更新包</summary>
    public BundleListFormat CurrentUpdatePackage { get; private set; }

    /// <summary>目前資源包更新包</summary>
    public BundleListFormat LocalUpdatePackage { get; private set; }
    #endregion 檔案更新

    #region 檔案連線
    /// <summary>
    /// Filled by LoadFileServerList and handed to the dispatcher in InitFileServerConfig, so that
    /// list must be loaded before StartClient runs; it stays null if the FileIP resource is
    /// missing.
    /// </summary>
    public List<FileServerData> FileServerList;
    public ResourceProviderDispatcher ProviderDispacher { get; private set; }
    /// <summary>
    /// LoadGameServerList replaces this with an empty list and then passes the raw resource bytes
    /// to ResourceDownloader.ConvertJsonToServerList.
    /// </summary>
    public List<GameServerData> GameServerList;
    #endregion 檔案連線

    /// <summary>清單是否完成載入</summary>
    public bool IsBundleListReady { get; private set; }

    /// <summary>
    /// Absolute deadline in realtimeSinceStartup seconds, written and read only by the timer
    /// thread.
    /// </summary>
    private float _backgroundTimer;
    /// <summary>
    /// Shared between the main thread, which sets it in OnApplicationPause and OnDestroy, and the
    /// timer thread, whose loop runs while it is true.
    /// </summary>
    private bool _pause;
    /// <summary>
    /// Example: if the app is paused at realtime 100 s, the deadline becomes 700 s.
    /// </summary>
    private const float MAX_BACKGROUND_TIMER = 600f;    //10分鐘

    /// <summary>
    /// Clearing this field only drops the reference; a running timer thread stops only when _pause
    /// turns false.
    /// </summary>
    private Thread _appBackGroundQuitThread;

    /// <summary>
    /// Instance is set first so that other components can reach this launcher while the startup
    /// coroutine runs.
    /// </summary>
    private void Awake() {
        Instance = this;
        CFile.DisableBackupFlag();
        AppSettings.LoadSettingsAtResources();

        StartCoroutine(LoadStartBackground());
    }
    /// <summary>
    /// Setting _pause to false lets a running timer loop exit, so a destroyed launcher does not
    /// later kill the process.
    /// </summary>
    private void OnDestroy() {
        if (_appBackGroundQuitThread != null) {
            _pause = false;
            _appBackGroundQuitThread = null;
        }
    }

    /// <summary>
    /// 客戶端開始執行
    /// </summary>
    public void StartClient() {
        // The dispatcher must exist before the Client component is added; it reads FileServerList,
        // which was filled during LoadStartBackground.
        InitFileServerConfig();

        Client.Instance = gameObject.AddComponent<Client>();
    }

    #region 應用程式控制
    /// <summary>
    /// 應用程式被背景執行
    /// </summary>
    /// <param name="pause"></param>
    private void OnApplicationPause(bool pause) {

        _pause = pause;
        // Any earlier idle timer ends by itself once _pause is false, so returning to the foreground
        // cancels the pending quit.
        if (_appBackGroundQuitThread != null) {
            _appBackGroundQuitThread = null;
        }

        if (pause) {
            CommonFunction.DebugMsg("APP 背景執行");

			// While Buying is true no timer is started. If Buying later turns false while the app
			// stays paused, no timer starts until the next pause.
			if (!Buying)
			{
				_appBackGroundQuitThread = new Thread(RunBackGroundTimer);
				_appBackGroundQuitThread.Start();
			}
        }
        else {
            CommonFunction.DebugMsg("APP 前景執行");
        }
    }

    private void OnApplicationQuit() {
    }

    /// <summary>
    /// 背景執行執行緒
    /// </summary>
    private void RunBackGroundTimer() {
        // The deadline is fixed once when the thread starts, ten minutes from that moment.
        _backgroundTimer = Time.realtimeSinceStartup + MAX_BACKGROUND_TIMER;
        // This loop polls without sleeping until _pause turns false or the deadline passes.
        while (_pause) {
            if (Time.realtimeSinceStartup >= _backgroundTimer) {
                //背景閒置超過時間就結束遊戲
                CommonFunction.DebugMsg("結束遊戲");
                // Quit runs on the timer thread, then the process is killed. The break is reached
                // only if Kill returns.
                Client.Instance.Quit();
                Process.GetCurrentProcess().Kill();
                break;
            }
        }
    }
    #endregion 應用程式控制

	/// <summary>
	/// Backing field for Buying; the accessors read and write it through Instance rather than
	/// through this object.
	/// </summary>
	private bool _Buying;
    /// <summary>
    /// 購買中的狀態
    /// </summary>
    public bool Buying
    { 
        get
        {
			return Instance._Buying;
        }
        set
        {
           // Each assignment is logged with the value read back from Instance.
           Instance._Buying = value;
           CommonFunction.DebugMsg("MyCardbuying Set :" + Instance.Buying);
        }
    }
    
    #region Unity 使用的啟動程序

    /// <summary>
    /// 讀取影片、連線對应開發平台的IP
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadFile() {
        //讀取資源包清單
        yield return StartCoroutine(LoadBundleList());

        //等待階段
        while (MoviePlayer.Instance.IsDone == false) {
            // MoviePlayer starts with IsDone false and only PlayLogoMovie sets it, so startup
            // halts here until that method has been called.
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        #region 開始讀取遊戲本體
        // When editor assets are used this whole block is skipped: nothing is unpacked and no
        // fonts or UI prefab list are loaded here.
        if (!GlobalDefine.LOAD_EDITOR_ASSET) {
            //開始進行更新階段的檔案解壓縮
            if (IsUncompressUpdateBundle) {
                //與壓縮資訊檔是在 streamdata 中
                string url = TCommon.GetStreamingAssetPath("AssetBundle.xml");
                WWW loader = new WWW(url);
                yield return loader;
                // On failure the loader is disposed and unpacking is skipped, which leaves
                // ZipBundleData null.
                if (loader.error != null) {
                    Debug.LogError("檔案載入失敗：AssetBundle.xml");
                    loader.Dispose();
                }
                else {
                    ZipBundleData = CompressBundle.GetZipBundleData(loader.bytes);
                    // Only this archive is unpacked, and its part counts come from the data just
                    // read.
                    yield return StartCoroutine(UncompressUpdateBundle("0-FilePack.zip"));
                }
            }
            FontStation.Instance.LoadFonts();
            // Yields one frame at a time until the fonts report ready.
            while (FontStation.Instance.IsFontReady == false) {
                yield return 0;
            }
            UIStation.Instance.LoadControlPrefabList();
        }
        #endregion

        //啟動客戶端
        ImageManager fontPacket = CommonObject<ImageManager>.Object = CommonUnity.AddChildren<ImageManager>(App.goObjects);
        fontPacket.Init();
        StartClient();
    }
    /// <summary>
    /// 讀取開始畫面
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadStartBackground() {
        yield return new WaitForEndOfFrame();
        // The prefab name is the class name StartupUI, loaded from Resources.
        string resPath = typeof(StartupUI).Name;
        GameObject prefabObj = Resources.Load(resPath, typeof(GameObject)) as GameObject;
        // Without the prefab the coroutine ends here, so the server lists are not read and
        // LoadFile never starts.
        if (prefabObj == null) {    //沒有設置StartupUI
            yield break;
        }

        //產生遊戲物件，由於沒有使用 Prefab 所以需要將所有子物件的 layer 都換成 UI
        GameObject startUI = Instantiate(prefabObj) as GameObject;
        GameObject[] allGameObject = CommonUnity.GetAllGameObject(startUI);
        foreach (GameObject go in allGameObject) {
            if (go) {
                // Layer 5 is Unity's built-in UI layer; the loop sets it on every object returned,
                // skipping destroyed entries.
                go.layer = 5;
            }
        }
        // The screen is reparented under the 2D UI root, and its local transform is then reset to
        // identity.
        startUI.transform.parent = App.UIGameObject2D.transform;
        startUI.transform.localPosition = Vector3.zero;
        startUI.transform.localEulerAngles = Vector3.zero;
        startUI.transform.localScale = Vector3.one;

        //它的大小需要考慮螢幕的比例
        UITexture textureObject = startUI.GetComponentInChildren<UITexture>();
        // Example: a width of 1136 with fitScale 0.9 gives 1022.4, which CeilToInt rounds up to
        // 1023.
        float fitScale = App.CalcFitScrrenScale();
        if (textureObject) {
            textureObject.color = Color.clear;      //避免看到轉換焦點
            textureObject.SetDimensions(Mathf.CeilToInt(textureObject.width * fitScale), Mathf.CeilToInt(textureObject.height * fitScale));
        }
        StartBackGround = startUI;
        if (textureObject) {
            // The texture becomes visible again only after it has been resized.
            textureObject.color = Color.white;
        }

        //讀取 FTP 清單
        LoadFileServerList();
        LoadGameServerList();

        // LoadFile runs as its own coroutine; this one does not wait for it to finish.
        StartCoroutine(LoadFile());
    }
    #endregion Unity 使用的啟動程序

    #region 連線相關程序

    /// <summary>
    /// 讀取連線的網址
    /// </summary>
    /// <returns></returns>
    private void LoadFileServerList() {

        List<FileServerData> ipList = new List<FileServerData>();

        const string RES_FILE_NAME = "FileIP.xml";
        // Resources.Load takes the name without its extension, so "FileIP.xml" becomes "FileIP".
        string fileName = Path.GetFileNameWithoutExtension(RES_FILE_NAME);

        //從 Resource 讀取檔案
        TextAsset textRes = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
        if (textRes == null) {
            Debug.LogError("資源載入失敗：" + fileName);
            return;
        }

        try {
            // The content is parsed as a JSON array despite the .xml name, and each element must
            // carry an "IP" field.
            JsonData datList = TCommon.LoadJson(textRes.bytes);
            //創建清單
            for (int c = 0; c < datList.Count; c++) {
                FileServerData ipData = new FileServerData();
                ipData.IP = (string)datList[c]["IP"];
                ipData.IP = string.Format("http://{0}/", ipData.IP);

                //找尋私有 IP 清單，私有 IP 不下載
                if (TCommon.IsPrivateIP(ipData.IP)) {
                    continue;
                }
                ipList.Add(ipData);
            }
        }
        catch (Exception ex) {
            // A parse error ends the loop early; entries added before it remain and still become
            // FileServerList.
            Debug.LogError("檔案伺服器清單讀取錯誤：" + ex.Message);
        }
        if (Application.isEditor == false) {
            // The text asset is released only outside the editor, because destroying a loaded
            // asset in the editor removes it from the project.
            DestroyImmediate(textRes, true);
        }
        // This list is assigned even when empty, but after an early return for a missing resource
        // the old value stays.
        FileServerList = ipList;
    }

    /// <summary>
    /// 讀取連線的 IP
    /// </summary>
    /// <returns></returns>
    private void LoadGameServerList() {

        const string RES_FILE_NAME = "GameIP.xml";
        string fileName = Path.GetFileNameWithoutExtension(RES_FILE_NAME);

        //從 Resource 讀取檔案
        TextAsset textRes = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
        if (textRes == null) {
            Debug.LogError("資源載入失敗：" + fileName);
            return;
        }
        GameServerList = new List<GameServerData>();
        ResourceDownloader.Instance.ConvertJsonToServerList(textRes.bytes);

        if (Application.isEditor == false) {
            DestroyImmediate(textRes, true);
        }
    }

    /// <summary>
    /// 初始化下載器
    /// </summary>
    public void InitFileServerConfig() {
        // Each call builds a new dispatcher that replaces the previous one.
        ProviderDispacher = new ResourceProviderDispatcher();
        ProviderDispacher.SetConfig(FileServerList);
    }
    #endregion 連線相關程序

    #region 讀取 AB 清單相關程序

    /// <summary>
    /// 開啟 AB 檔案清單
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadBundleList() {
        //讀取可移動檔案的清單
        string url = Path.Combine(Application.streamingAssetsPath, "UpdateList.xml");
        // Slot 0 holds the list shipped in StreamingAssets and slot 1 the saved copy in
        // persistentDataPath; keeping both in one array lets the loop below dispose of both.
        WWW[] loader = new WWW[2];
        loader[0] = new WWW(url);
        yield return loader[0];
        if (loader[0].error == null) {
            string filePath = Path.Combine(Application.persistentDataPath, "UpdateList.xml");
            if (File.Exists(filePath)) {
                url = "file:///" + filePath;
                loader[1] = new WWW(url);
                yield return loader[1];
                if (loader[1].error == null) {
                    ReadBundleList(loader[0].bytes, loader[1].bytes);
                }
                else {
                    // If the saved copy fails to load, ReadBundleList never runs, so
                    // IsBundleListReady stays false and both packages stay null.
                    Debug.LogError("讀取檔案清單失敗：" + url);
                }
            }
            else {
                // With no saved list, only the shipped list is given and the current bytes are
                // null.
                ReadBundleList(loader[0].bytes, null);
            }
        }
        else {
            Debug.LogError("讀取檔案清單失敗：" + url);
        }

        //釋放記憶體
        for (int c = 0; c < loader.Length; c++) {
            // Slot 1 is null whenever no saved list was requested.
            if (loader[c] != null) {
                loader[c].Dispose();
                loader[c] = null;
            }
        }
        loader = null;
    }
    #endregion 讀取 AB 清單相關程序

    #region 處理壓縮相關

    /// <summary>
    /// 對更新目錄內的資源進行解壓縮
    /// </summary>
    /// <param name="zipName"></param>
    /// <returns></returns>
    public IEnumerator UncompressUpdateBundle(string zipName) {
        //找尋這個壓縮檔有多少個檔案，若是沒找到就跳出
        List<int> fileCounts;
        // ZipBundleData must be filled before this runs; an archive without an entry unpacks
        // nothing.
        if (ZipBundleData.TryGetValue(zipName, out fileCounts) == false) {
            yield break;
        }

        //計算總檔案數量
        int maxCount = 0;
        foreach (int fileCount in fileCounts) {
            maxCount += fileCount;
        }

        //取出檔案的名稱
        string fileName = Path.GetFileNameWithoutExtension(zipName);
        string fileExt = Path.GetExtension(zipName);

        // Each element is one archive part and holds the number of entries in that part. Example:
        // [120, 80] for "0-FilePack.zip" reads "0-FilePack.zip" and then "0-FilePack01.zip".
        for (int i = 0; i < fileCounts.Count; i++) {
            string filePath;

            //第 1 個檔案沒有序號，之後的都有
            if (i == 0) {
                filePath = zipName;
            }
            else {
                // The "00" format pads the index to two digits, so part 1 becomes "01".
                filePath = fileName + i.ToString("00") + fileExt;
            }

            //讀取檔案
            string url = TCommon.GetStreamingAssetPath(filePath);
            WWW loader = new WWW(url);
            yield return loader;
            if (loader.error != null) {
                Debug.LogError(string.Format("壓縮檔載入失敗：{0}  訊息={1}", filePath, loader.error));
                // A failed part is logged and skipped, and the later parts are still tried.
                continue;
            }

            //開啟檔案並解壓縮
            int progress = 0;
            int total = fileCounts[i];
            // Each entry that Decompress yields is logged against the count expected for this
            // part.
            IEnumerable<string> entries = CompressProcess.Decompress(loader.bytes, Application.persistentDataPath);
            foreach (string entryName in entries) {
                progress++;
                CommonFunction.DebugMsg(string.Format("解壓縮：{0}|{1}  完成度={2}/{3}", filePath, entryName, progress, total));
                // One frame passes per entry, which keeps the frame loop running during a long
                // unpack.
                yield return 0;
            }
        }
    }
    #endregion 處理壓縮相關

    /// <summary>
    /// 系統使用執行緒讀取玩檔案後取得的結果
    /// </summary>
    /// <param name="originalBytes"></param>
    /// <param name="currentBytes"></param>
    private void ReadBundleList(byte[] originalBytes, byte[] currentBytes) {
        BundleListFormat originalUpdatePackage = ResourceDownloader.ReadUpdateList(originalBytes);
        BundleListFormat currnetUpdatePackage = ResourceDownloader.ReadUpdateList(currentBytes);
        CommonFunction.DebugMsg(string.Format("更新清單的版號(APP|SAVE)：{0}|{1}", originalUpdatePackage.version, currnetUpdatePackage.version));

        //以較高者為優先更新的資料
        if (originalUpdatePackage.version > currnetUpdatePackage.version) {
            IsUncompressUpdateBundle = true;
            CurrentUpdatePackage = originalUpdatePackage;
            LocalUpdatePackage = currnetUpdatePackage;
        }
        else {
            IsUncompressUpdateBundle = false;
            CurrentUpdatePackage = currnetUpdatePackage;
            LocalUpdatePackage = new BundleListFormat();
        }

        //轉換資料為字典型別，後續比較速度較快
        ResourceDownloader.ConvertListToDict(CurrentUpdatePackage);
        ResourceDownloader.ConvertListToDict(LocalUpdatePackage);
        // The flag is set last, after both packages have been converted.
        IsBundleListReady = true;
    }

    /// <summary>
    /// 儲存 UpdateList 到檔案上
    /// </summary>
    public void SaveUpdateList() {
        string savePath = Path.Combine(Application.persistentDataPath, "UpdateList.xml");
        string saveFolder = Path.GetDirectoryName(savePath);
        if (Directory.Exists(saveFolder) == false) {
            Directory.CreateDirectory(saveFolder);
        }

        // Writes CurrentUpdatePackage to the path that LoadBundleList reads on the next launch as
        // the saved copy. On that launch the saved version equals the shipped one unless the
        // shipped list is newer, so nothing is unpacked.
        ResourceDownloader.SaveUpdateList(CurrentUpdatePackage, savePath);
    }
}
