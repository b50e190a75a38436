/*
 * Brings local resources up to date before the game starts, then sets IsDone. DownloadFile waits
 * for the bundle list, unpacks the bundled zip parts, and requests the server's version file
 * through a Downloader whose DownloadCallback routes each finished file by name. The version file
 * may lead to the full update list, whose entries are merged into GameLaunchTask's
 * CurrentUpdatePackage and queued. Each downloaded entry is written under persistentDataPath and
 * removed from that package, which is saved back to UpdateList.xml so it records what is still
 * pending. When the queue drains, EndDownloadWork closes the loading screen and sets IsDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

public class ResourceDownloader : MonoBehaviour
{
    #region Property
    /// <summary>
    /// PlayerPrefs key read by IsDownloadWithSecondPack.
    /// </summary>
    private const string PLAYER_PREF_DOWNLOAD_SECOND_PACK = "FTP_DOWNALOD_SECOND_PACK";
    public static ResourceDownloader Instance { get; private set; }
    public bool IsDone
    {
        get
        {
            return _IsDone;
        }
    }
    #endregion

    #region Variable
    /// <summary>
    /// Set only at the end of EndDownloadWork or when network loading is off; FileLoader waits on
    /// it before serving any read.
    /// </summary>
    private bool _IsDone;
    private bool _isInitImageManager = false;
    /// <summary>
    /// Set when an update list cannot be parsed. It stops EndDownloadWork from starting, so IsDone
    /// stays false and the player is left at the update prompt.
    /// </summary>
    private bool _IsForceUpdateApp;
    /// <summary>
    /// Result of the latest FileWrite; it is checked right afterwards to decide whether the entry
    /// may leave the pending list.
    /// </summary>
    private bool _isFileWriteFailed;
    private Downloader _downloader = new Downloader();
    /// <summary>
    /// Last message written for each file name, so a repeated identical failure goes to output.log
    /// only once.
    /// </summary>
    private Dictionary<string, string> _debugLogs = new Dictionary<string, string>();

    private LoadingUIModel _loadingModel = new DownloadModel();
    #endregion

    #region Unity's event function
    void Awake()
    {
        Instance = this;
        _downloader.OnCallback = DownloadCallback;
    }
    #endregion

    #region Function
    public void StartDownloadFile()
    {
        StartCoroutine(DownloadFile());
    }
    #endregion

    //---------------------- 事件方法 ----------------------
    #region 銷毀物件
    private void OnDestroy()
    {
        CoroutinePool.Instance.StopAllCoroutineEx(this);
    }
    #endregion

    #region 下載回函事件
    /// <summary>
    /// 下載回函事件
    /// </summary>
    private void DownloadCallback(DownloadElement loader)
    {
        string filePath = loader.filePath;
        byte[] bytes = loader.bytes;
        string filename = Path.GetFileNameWithoutExtension(filePath);

        #region 失敗
        //.判斷檔案是否下載成功
        if (loader.error != null)
        {

            //檢查是否連線中斷：中斷連線下載失敗會觸發
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                _loadingModel.Message = "[FA1010]網路無法通信[-]";
            }
            else
            {
                _loadingModel.Message = string.Format("[FA1010]下載失敗[-]\n{0}", filename);
                WriteDebugLog(filename, string.Format("[下載失敗][{0}] {1}", filename, loader.error));
            }
            UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);
            return;
        }
        #endregion

        //... 顯示下載訊息
        _loadingModel.Message = string.Format("[FA1010]下載檔案\n[-]請玩家耐心等候");
        UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);

        //--- 根據事先定義的通行碼做相應的動作
        if (filePath.StartsWith("UpdateList.aspx"))
        {
            RETURN_TAG_UPDATE_LIST_ASP(filePath, bytes);
        }
        else if (filePath.Equals("UpdateList.xml"))
        {
            RETURN_TAG_UPDATE_LIST(filePath, bytes);
        }
        else if (filePath.Equals("Config.xml"))
        {
            RETURN_TAG_CONFIG(filePath, bytes);
            RETURN_TAG_UPDATE_FILE(filePath, bytes);
        }
        else if (filePath.Equals("GameIP.xml"))
        {
            RETURN_TAG_GAME_SERVER(filePath, bytes);
            RETURN_TAG_UPDATE_FILE(filePath, bytes);
        }
        else
        {
            RETURN_TAG_UPDATE_FILE(filePath, bytes);
        }

        //--- 判斷下載列隊的檔案是否已全部下載完畢
        if (_downloader.Count <= 1)
        {
            _debugLogs.Clear();
            #region 刪除 output.log
            try
            {
                string outputFileName = Application.temporaryCachePath + "/output.log";
                if (File.Exists(outputFileName))
                {
                    File.Delete(outputFileName);
                }
            }
            catch { }
            #endregion

            if (!_IsForceUpdateApp)
            {
                StartCoroutine(EndDownloadWork());
            }
        }
    }
    #endregion
    #region Func:WriteDebugLog
    /// <summary>
    /// Skips a message identical to the one already stored for the same key; otherwise it records
    /// the message and appends a timestamped line to output.log in temporaryCachePath. Write errors
    /// are only logged.
    /// </summary>
    private void WriteDebugLog(string logKey, string logMsg)
    {
        string debugLog;
        if (_debugLogs.TryGetValue(logKey, out debugLog))
        {
            if (string.Compare(debugLog, logMsg) == 0)
            {
                return;
            }
            else
            {
                _debugLogs[logKey] = logMsg;
            }
        }
        else
        {
            _debugLogs.Add(logKey, logMsg);
        }

        try
        {
            string outputFileName = Application.temporaryCachePath + "/output.log";
            debugLog = string.Format("[{0}]{1}", DateTime.Now, logMsg);
            // The dictionary holds at least the current key at this point, so the file is opened
            // for appending.
            using (StreamWriter writer = new StreamWriter(outputFileName, _debugLogs.Count != 0, System.Text.Encoding.UTF8))
            {
                writer.WriteLine(debugLog);
                writer.Flush();
                writer.Close();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Write log error : " + ex.Message);
        }
    }
    #endregion

    #region 終止下載事件方法
    /// <summary>
    /// Runs once all downloads are in. The image manager is initialised after a one-second pause,
    /// but only when the update package listed an image manifest. The bar is then shown full for a
    /// second, the screen is hidden, the pending list is saved and IsDone is set, which lets
    /// FileLoader start serving reads.
    /// </summary>
    private IEnumerator EndDownloadWork()
    {
        //.啟動初始化影像管理類別
        if (_isInitImageManager)
        {
            yield return new WaitForSeconds(1.0f);

            CommonObject<ImageManager>.Object.Init();
        }

        //.設定訊息為 100%，且要等候一下
        if (_loadingModel != null)
        {
            _loadingModel.Progress = 1;
            UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);
            yield return new WaitForSeconds(1.0f);

            //.結束界面
            UIStation.Class<FtpLoadingUI>().Hide();
        }

        //!--- 寫入已下載列表(UpdateList.xml)
        WriteDownloadList();
        //--- 開啟遊戲畫面
        _IsDone = true;
    }
    #endregion

    #region 處理更新檔案事件
    /// <summary>
    /// Writes a downloaded file to its listed location when its path appears in
    /// CurrentUpdatePackage. It then drops the entry from both the list and the dictionary and
    /// saves the list, so a finished file is not fetched again. Files not in the package are not
    /// written but still advance the progress bar.
    /// </summary>
    private void RETURN_TAG_UPDATE_FILE(string filePath, byte[] bytes)
    {
        BundleInfo bundle = null;
        BundleListFormat currentUpdatePackage = GameLaunchTask.Instance.CurrentUpdatePackage;

        if (currentUpdatePackage.dict.TryGetValue(filePath, out bundle))
        {
            //.更新檔案到本機目錄
            string outputFilePath = Path.Combine(Application.persistentDataPath, bundle.FilePath);
            _isFileWriteFailed = false;
            if (IsUnderFolder(Application.persistentDataPath, outputFilePath))
            {
                FileWrite(outputFilePath, bytes);
            }
            else
            {
                Debug.LogError(string.Format("檔案路徑不在資料目錄內：{0}", bundle.FilePath));
            }

            //--- 從更新列表移除檔案
            if (!_isFileWriteFailed)
            {
                currentUpdatePackage.bundles.Remove(bundle);
                currentUpdatePackage.dict.Remove(filePath);
                WriteDownloadList();
            }
        }

        //觸發下載進度事件
        _loadingModel.Progress = 1f - (_downloader.Count) / _loadingModel.Maximum;
        UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);
    }
    #endregion

    #region 寫入檔案
    /// <summary>
    /// Accepts a path only if its full form starts with the base folder's full form plus one
    /// separator. Relative parts such as .. are resolved first. The added separator stops a sibling
    /// such as /data/app2/x from matching /data/app, and any exception counts as outside.
    /// </summary>
    private static bool IsUnderFolder(string baseDir, string filePath)
    {
        try
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Creates the folder, replaces any existing file and writes through
    /// CommonFunction.FileWriteUncompressAllBytes. Any exception is logged and raises
    /// _isFileWriteFailed, so the entry stays pending.
    /// </summary>
    private void FileWrite(string filePath, byte[] bytes)
    {
        string dirPath = Path.GetDirectoryName(filePath);
        try
        {
            Directory.CreateDirectory(dirPath);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            CommonFunction.FileWriteUncompressAllBytes(filePath, bytes);
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("檔案儲存失敗：{0}\n錯誤：{1}", filePath, ex.Message));
            _isFileWriteFailed = true;
        }
    }
    #endregion

    #region 處理版本列表 ASP 未下載成功事件
    /// <summary>
    /// Turns the loading screen into a prompt whose action is CommonFunction.OpenGameURL.
    /// </summary>
    private void HintUpdateApp()
    {
        _loadingModel.IsAsk = true;
        _loadingModel.AskText = "請重新下載或更新最新版本";
        _loadingModel.AskAction = CommonFunction.OpenGameURL;
        _loadingModel.OnUpdate();
    }
    #endregion

    #region 處理版本列表 ASP 事件
    /// <summary>
    /// Handles the versioned aspx reply, and an unreadable reply forces the update prompt. If the
    /// server version is newer than the local package, the full UpdateList.xml is requested.
    /// Otherwise the list step runs with null bytes, which parse to a list with no entries, so
    /// nothing is merged but the config, the server list and the pending files are still queued.
    /// </summary>
    private void RETURN_TAG_UPDATE_LIST_ASP(string filePath, byte[] bytes)
    {
        //
        // filePath: 網址（檔名?ver=0）
        //
        BundleListFormat serverBundleList = ReadUpdateList(bytes);
        if (serverBundleList == null)
        {
            _IsForceUpdateApp = true;
            HintUpdateApp();
            return;
        }
        Debug.Log("下載的檔案包號碼：" + serverBundleList.version);

        if (serverBundleList.version > GameLaunchTask.Instance.CurrentUpdatePackage.version)
        {
            _downloader.AddRequest("UpdateList.xml");
        }
        else
        {
            RETURN_TAG_UPDATE_LIST(filePath, null);
        }
    }
    #endregion

    #region 處理版本列表事件
    /// <summary>
    /// Prepares the pending list and queues every download, and an unreadable list forces the
    /// update prompt. After optional pruning and merging, Config.xml and GameIP.xml are either
    /// queued or, when they are absent from the pending package and already on disk, loaded
    /// straight from persistentDataPath. Every pending entry is then queued and Maximum is set from
    /// the queue length.
    /// </summary>
    private void RETURN_TAG_UPDATE_LIST(string filePath, byte[] bytes)
    {
        BundleListFormat currentUpdatePackage = GameLaunchTask.Instance.CurrentUpdatePackage;
        BundleListFormat localUpdatePackage = GameLaunchTask.Instance.LocalUpdatePackage;
        BundleListFormat serverBundleList = ReadUpdateList(bytes);
        if (serverBundleList == null)
        {
            _IsForceUpdateApp = true;
            HintUpdateApp();
            return;
        }

        //--- 檢視：是否已解壓縮過：用已存在檔案清單排除同樣的檔案
        if (GameLaunchTask.Instance.IsUncompressUpdateBundle)
        {
            BundleInfo currentBundleInfo, localBundleInfo;
            List<BundleInfo> currentBundles = currentUpdatePackage.bundles;
            // Runs backwards so RemoveAt does not shift entries still to be checked. An entry is
            // dropped when the local package does not list it, its version is not above the local
            // package version and its file already exists; this covers files just unpacked from
            // the bundled zip.
            for (int i = currentBundles.Count - 1; i >= 0; i--)
            {
                currentBundleInfo = currentBundles[i];
                if (!localUpdatePackage.dict.TryGetValue(currentBundleInfo.FilePath, out localBundleInfo) && currentBundleInfo.VerNum <= localUpdatePackage.version && File.Exists(Application.persistentDataPath + "/" + currentBundleInfo.FilePath))
                {
                    CommonFunction.DebugMsg("跳過更新檔案：" + currentBundleInfo.FilePath);
                    currentBundles.RemoveAt(i);
                    currentUpdatePackage.dict.Remove(currentBundleInfo.FilePath);
                }
            }
        }

        //.合併版本
        try
        {
            // A merge exception returns here, before the config, the server list or any entry is
            // queued.
            MergeUpdateList(currentUpdatePackage, serverBundleList);
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("下載的檔案更新檔讀取錯誤：{0}\n{1}", filePath, ex.Message));
            return;
        }

        //--- 排除重複的設定檔
        string fullPath = Path.Combine(Application.persistentDataPath, "Config.xml");
        if (!currentUpdatePackage.dict.ContainsKey("Config.xml"))
        {
            if (File.Exists(fullPath))
            {
                RETURN_TAG_CONFIG(fullPath);
            }
            else
            {
                _downloader.AddRequest("Config.xml");
            }
        }
        else
        {
            //.在此先加入下載，下方列表的同名要求由 Downloader 略過
            _downloader.AddRequest("Config.xml");
        }

        //--- 排除重複的遊戲伺服器清單
        fullPath = Path.Combine(Application.persistentDataPath, "GameIP.xml");
        if (!currentUpdatePackage.dict.ContainsKey("GameIP.xml"))
        {
            if (File.Exists(fullPath))
            {
                RETURN_TAG_GAME_SERVER(fullPath);
            }
            else
            {
                _downloader.AddRequest("GameIP.xml");
            }
        }
        else
        {
            //.在此先加入下載，下方列表的同名要求由 Downloader 略過
            _downloader.AddRequest("GameIP.xml");
        }

        #region 啟動初始化影像管理類別
        _isInitImageManager = (currentUpdatePackage.dict.ContainsKey("Manifest/ImageList.bin") || currentUpdatePackage.dict.ContainsKey("Manifest/ImageData.bin"));
        #endregion

        bool isDownloadWithSecondPack = this.IsDownloadWithSecondPack;
        foreach (BundleInfo bundle in currentUpdatePackage.bundles)
        {
            //--- 加入檔案下載列表
            _downloader.AddRequest(bundle.FilePath);
        }

        #region 給進度
        // Maximum leaves out one queued request and is the divisor of the progress formula in
        // RETURN_TAG_UPDATE_FILE.
        _loadingModel.Maximum = _downloader.Count - 1f;
        #endregion
    }
    #endregion

    #region 處理設定檔事件
    /// <summary>
    /// 處理設定檔事件
    /// </summary>
    private void RETURN_TAG_CONFIG(string filePath, byte[] bytes)
    {
        CommonFunction.DebugMsg(string.Format("設定檔已下載：{0}", filePath));

        if (bytes != null)
        {
            AppSettings.LoadSettings(bytes);
        }
    }
    #endregion
    #region 處理設定檔事件
    /// <summary>
    /// 處理設定檔事件
    /// </summary>
    private void RETURN_TAG_CONFIG(string filePath)
    {
        CommonFunction.DebugMsg("讀取檔案[設定檔]：" + filePath);

        byte[] bytes = File.ReadAllBytes(filePath);
        if (bytes != null)
        {
            AppSettings.LoadSettings(bytes);
        }
    }
    #endregion

    #region 處理遊戲伺服器清單事件
    /// <summary>
    /// 處理遊戲伺服器清單事件
    /// </summary>
    private void RETURN_TAG_GAME_SERVER(string filePath, byte[] bytes)
    {
        CommonFunction.DebugMsg(string.Format("遊戲伺服器清單已下載：{0}", filePath));

        if (bytes != null)
        {
            ConvertJsonToServerList(bytes);
        }
    }
    #endregion
    #region 處理遊戲伺服器清單事件
    /// <summary>
    /// 處理遊戲伺服器清單事件
    /// </summary>
    private void RETURN_TAG_GAME_SERVER(string filePath)
    {
        CommonFunction.DebugMsg("讀取檔案[遊戲伺服器清單]：" + filePath);

        byte[] bytes = File.ReadAllBytes(filePath);
        if (bytes != null)
        {
            ConvertJsonToServerList(bytes);
        }
    }
    #endregion

    #region 轉換 JSON 成遊戲伺服器清單
    /// <summary>
    /// Rebuilds GameServerList from a JSON array whose items carry an IP field, skipping addresses
    /// that TCommon.IsPrivateIP reports. The list is cleared first, so a parse error leaves it
    /// empty or holding only the items read before the failure.
    /// </summary>
    public void ConvertJsonToServerList(byte[] bytes)
    {
        GameLaunchTask.Instance.GameServerList.Clear();

        try
        {
            JsonData jd = TCommon.LoadJson(bytes);
            for (int i = 0; i < jd.Count; i++)
            {
                GameServerData gsd = new GameServerData();
                gsd.IP = (string)jd[i]["IP"];
                if (TCommon.IsPrivateIP(gsd.IP))
                {
                    continue;
                }
                GameLaunchTask.Instance.GameServerList.Add(gsd);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("遊戲伺服器清單讀取錯誤：" + ex.Message);
        }
    }
    #endregion

    #region 轉換檔案更新清單成字典集合
    /// <summary>
    /// Builds the path lookup for a list, keeping the first entry of a duplicated path and only
    /// logging the later ones; a null list is returned as is.
    /// </summary>
    public static BundleListFormat ConvertUpdateList(BundleListFormat sourceList)
    {
        if (sourceList == null)
        {
            return sourceList;
        }

        Dictionary<string, BundleInfo> dict = new Dictionary<string, BundleInfo>(sourceList.bundles.Count);
        string filePath;
        foreach (BundleInfo bundle in sourceList.bundles)
        {
            filePath = bundle.FilePath;
            if (!dict.ContainsKey(filePath))
            {
                dict.Add(filePath, bundle);
            }
            else
            {
                CommonFunction.DebugMsg(string.Format("轉換檔案清單錯誤：{0}", filePath));
            }
        }
        sourceList.dict = dict;
        return sourceList;
    }
    #endregion
    #region 合併檔案更新清單
    /// <summary>
    /// Folds server entries into the current package. Entries whose version is not above the
    /// current package version are ignored. A newer entry for a known path updates that entry's
    /// version in place, and an unknown path is appended to both the list and the dictionary. With
    /// a current version of 5, server entries at 4 or 5 are skipped and one at 7 stays pending; the
    /// package version then rises to the server's if that is higher.
    /// </summary>
    public void MergeUpdateList(BundleListFormat currentUpdatePackage, BundleListFormat ftpUpdatePackage)
    {
        String filePath;
        BundleInfo bundle;
        List<BundleInfo> ftpBundles = ftpUpdatePackage.bundles;

        //.遍歷 FTP 的主機版本列表
        for (int i = 0; i < ftpBundles.Count; i++)
        {
            //.若此版本的版號小於等於 local 的版本，則跳過
            if (ftpBundles[i].VerNum <= currentUpdatePackage.version)
            {
                continue;
            }

            filePath = ftpBundles[i].FilePath;

            //.取出 local 同檔名的檔案時：有找到
            if (currentUpdatePackage.dict.TryGetValue(filePath, out bundle))
            {
                bundle.VerNum = ftpBundles[i].VerNum;
            }
            else
            {
                currentUpdatePackage.bundles.Add(ftpBundles[i]);
                currentUpdatePackage.dict.Add(filePath, ftpBundles[i]);
            }
        }

        //.若為最新版號，則使用新的清單
        if (ftpUpdatePackage.version > currentUpdatePackage.version)
        {
            currentUpdatePackage.version = ftpUpdatePackage.version;
        }
    }
    #endregion

    #region 寫入 local 的版本記錄
    /// <summary>
    /// 寫入 local 的版本記錄
    /// </summary>
    private void WriteDownloadList()
    {
        string path = Application.persistentDataPath;
        CFile.CreateDirectory(path);

        string outputFilePath = System.IO.Path.Combine(path, "UpdateList.xml");
        SaveUpdateList(GameLaunchTask.Instance.CurrentUpdatePackage, outputFilePath);
    }
    #endregion

    #region 開始下載
    /// <summary>
    /// Waits one frame at a time for GameLaunchTask's bundle list, unpacks the bundled archive and
    /// shows the loading screen. It then either asks the server for its version file or, when
    /// GlobalDefine.LOAD_FTP is off, finishes at once.
    /// </summary>
    private IEnumerator DownloadFile()
    {
        //.等候已讀取檔案名單
        while (!GameLaunchTask.Instance.IsBundleListReady)
        {
            yield return 0;
        }

        //.確認資源已解壓縮
        yield return StartCoroutine(UncompressUpdateBundle("1-FilePack.zip"));

        UIStation.Class<FtpLoadingUI>().Show();
        _loadingModel.Message = "[FA1010]下載檔案\n[-]請玩家耐心等候";
        _loadingModel.Progress = 0f;
        UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);

        #region 增加下載進度

        //.需要連網下載才需要增加進度比
        if (GlobalDefine.LOAD_FTP)
        {
            // The current version goes in the query, for example UpdateList.aspx?ver=5, which
            // DownloadCallback recognises by its prefix.
            string filePath = string.Format("{0}?ver={1}", "UpdateList.aspx", GameLaunchTask.Instance.CurrentUpdatePackage.version);
            _downloader.AddRequest(filePath);
            StartCoroutine(_downloader.DownloadProcess());
        }
        else
        {
            UIStation.Class<FtpLoadingUI>().Hide();
            _IsDone = true;
        }
        #endregion
    }
    #endregion

    #region 解壓縮下載清單中的壓縮檔
    /// <summary>
    /// 解壓縮下載清單中的壓縮檔
    /// </summary>
    private IEnumerator UncompressUpdateBundle(string zipName)
    {
        if (!GameLaunchTask.Instance.IsUncompressUpdateBundle)
        {
            yield break;
        }

        UIStation.Class<FtpLoadingUI>().Show();
        _loadingModel.Message = "資源解壓縮，請稍候";
        UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);

        List<int> fileCounts;
        if (!GameLaunchTask.Instance.ZipBundleData.TryGetValue(zipName, out fileCounts))
        {
            yield break;
        }

        int allProgress = 0;
        int allMaxProgress = 0;
        foreach (int fileCount in fileCounts)
        {
            allMaxProgress += fileCount;
        }

        string fileName = Path.GetFileNameWithoutExtension(zipName);
        string fileExt = Path.GetExtension(zipName);
        int i = 0;
        while (i < fileCounts.Count)
        {
            string filePath;
            if (i == 0)
            {
                filePath = zipName;
            }
            else
            {
                filePath = fileName + i.ToString("00") + fileExt;
            }
            string url = TCommon.GetStreamingAssetPath(filePath);
            WWW loader = new WWW(url);
            yield return loader;
            if (loader.error != null)
            {
                Debug.LogError(string.Format("壓縮檔載入失敗：{0}  訊息={1}", filePath, loader.error));
                i++;
                continue;
            }

            int fileProgress = 0;
            int fileMaxProgress = fileCounts[i];
            foreach (string entryName in CompressProcess.Decompress(loader.bytes, Application.persistentDataPath))
            {
                fileProgress++;
                allProgress++;
                CommonFunction.DebugMsg(string.Format("解壓縮：{0}|{1}  完成度={2}/{3}", filePath, entryName, fileProgress, fileMaxProgress));
                _loadingModel.Progress = (float)allProgress / allMaxProgress;
                UIStation.Class<FtpLoadingUI>().SetModel(_loadingModel);
                yield return 0;
            }
            i++;
        }

        // Saves GameLaunchTask's list once every part has been processed.
        GameLaunchTask.Instance.SaveUpdateList();
        yield return new WaitForSeconds(1.0f);

        yield break;
    }
    #endregion
    #region 讀取更新清單
    /// <summary>
    /// A missing file passes null on, which yields an empty list rather than null.
    /// </summary>
    public static BundleListFormat ReadUpdateList(string filePath)
    {
        byte[] bytes = null;
        if (File.Exists(filePath))
        {
            bytes = File.ReadAllBytes(filePath);
        }
        return ReadUpdateList(bytes);
    }
    #endregion
    #region 讀取更新清單
    /// <summary>
    /// Parses the text list: the first line is the package version, and each further line has the
    /// form pack:path?version. For example, A:Data/a.bin?12 gives Pack 'A', FilePath Data/a.bin and
    /// VerNum 12. Null input returns an empty list. Any malformed line makes the whole result null,
    /// which callers treat as a reason to prompt for an app update.
    /// </summary>
    public static BundleListFormat ReadUpdateList(byte[] bytes)
    {
        BundleListFormat formatLits = new BundleListFormat();
        if (bytes == null)
        {
            return formatLits;
        }

        List<string> lines = new List<string>();
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            using (StreamReader reader = new StreamReader(ms, Encoding.UTF8, true))
            {
                while (!reader.EndOfStream)
                {
                    lines.Add(reader.ReadLine());
                }
                reader.Close();
                ms.Close();
            }
        }

        if (lines.Count > 0)
        {
            try
            {
                formatLits.version = Convert.ToInt32(lines[0]);
                formatLits.bundles.Capacity = lines.Count - 1;
                BundleInfo bundle;
                string[] split;
                for (int i = 1; i < lines.Count; i++)
                {
                    // Splitting on both ':' and '?' gives three fields, and Pack keeps only the
                    // first character of the first field.
                    split = lines[i].Split(':', '?');
                    bundle = new BundleInfo();
                    bundle.Pack = split[0][0];
                    bundle.FilePath = split[1];
                    bundle.VerNum = Convert.ToInt32(split[2]);
                    formatLits.bundles.Add(bundle);
                }
            }
            catch
            {
                return null;
            }
        }

        return formatLits;
    }
    #endregion
    #region 存檔檔案更新清單
    /// <summary>
    /// Overwrites the file in the format ReadUpdateList reads: the version first, then each entry
    /// on its own new line as pack:path?version, with no trailing line break.
    /// </summary>
    public static void SaveUpdateList(BundleListFormat bundleInfoList, string outputFilePath)
    {
        StreamWriter writer = new StreamWriter(outputFilePath, false, System.Text.Encoding.UTF8);
        string info;
        try
        {
            writer.Write(bundleInfoList.version.ToString());

            foreach (BundleInfo bundleInfo in bundleInfoList.bundles)
            {
                info = string.Format("{0}:{1}?{2}", bundleInfo.Pack, bundleInfo.FilePath, bundleInfo.VerNum);
                writer.WriteLine();
                writer.Write(info);
            }
            writer.Flush();
            writer.Close();
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }
    #endregion
    #region 轉換版本列表可達字典集合
    /// <summary>
    /// Same lookup as ConvertUpdateList, except that a duplicated path throws from Dictionary.Add.
    /// </summary>
    public static BundleListFormat ConvertListToDict(BundleListFormat sourceList)
    {
        if (sourceList == null)
        {
            return sourceList;
        }

        Dictionary<string, BundleInfo> dict = new Dictionary<string, BundleInfo>(sourceList.bundles.Count);
        foreach (BundleInfo bundle in sourceList.bundles)
        {
            dict.Add(bundle.FilePath, bundle);
        }
        sourceList.dict = dict;
        return sourceList;
    }
    #endregion

    /// <summary>
    /// 是否先下載沒有影像檔案的資源，最後才下載影像檔案。
    /// </summary>
    private bool IsDownloadWithSecondPack
    {
        // Any non-zero stored value counts as enabled, and a missing key reads as 0.
        get
        {
            int value = PlayerPrefs.GetInt(PLAYER_PREF_DOWNLOAD_SECOND_PACK, 0);
            return value != 0;
        }
    }
}
