using System;
using System.Collections;
using System.Text;

using LitJson;
using System.Collections.Generic;
using Facebook.MiniJSON;

using UnityEngine;

using Debug = UnityEngine.Debug;

public sealed class Client : MonoBehaviour
{
    public static Client Instance = null;

    public const int SCREEN_RESOLUTION_WIDTH = 960;
    public const int SCREEN_RESOLUTION_HEIGHT = 640;

    private const uint SWP_NOSIZE = 1u;
    private const uint SWP_NOMOVE = 2u;
    private const uint SWP_DRAWFRAME = 32u;
    private const uint SWP_NOZORDER = 4u;
    private const uint SWP_SHOWWINDOW = 64u;

    public static string FileServerIP = string.Empty;
    public static string GameServerIP = string.Empty;



    public bool Lastfullscreen; //現在是否為全螢幕模式
    public int SleepTimeout; //螢幕整整時間設定
    public bool RecordPreDownload;

    public Rect _ftpErrorRect = default(Rect);


    #region 限制背景執行緒的暫停時間。
    private float _freeTime = 0f;

    public readonly float FreeTimeGap = 20.0f;

    private AsyncOperation _freeOperation = null;

    private GameObject _guiPanelObject = null;            // 提示訊息中的遮罩區域，畫面最上層區域。

    /// <summary>
    /// 檢查是否要釋放記憶體
    /// </summary>
    void CheckFreeResourcesTime()
    {
        _freeTime += Time.deltaTime;
        if (_freeTime > CommonFunction.MinuteToSecond(FreeTimeGap))
        {
            if (_freeOperation == null || _freeOperation.isDone)
            {
                _freeOperation = Resources.UnloadUnusedAssets();
                CommonFunction.DebugMsg(string.Format("Start UnloadUnusedAssets at Time: {0}", Time.time));
            }
            _freeTime = 0f;
        }
    }

    /// <summary>
    /// 不管時間到不到，強迫釋放記憶體 (不可在 coroutine 裡運行，但可在 Update() 中呼叫)
    /// </summary>
    public void UnloadUnusedAssets()
    {
        if (_freeOperation == null || _freeOperation.isDone)
        {
            _freeOperation = Resources.UnloadUnusedAssets();
            _freeTime = 0f;
            CommonFunction.DebugMsg(string.Format("Start UnloadUnusedAssets at Time: {0}", Time.time));
        }
    }

    /// <summary>
    /// 是否可以釋放資源了
    /// </summary>
    /// <returns></returns>
    public bool OnReleaseAsset()
    {
        if (_freeOperation == null || _freeOperation.isDone)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 設定釋放記憶體後，手動釋放記憶體對象
    /// </summary>
    public void SetUnloadOperation(AsyncOperation op)
    {
        _freeOperation = op;
    }
    #endregion



    #region 螢幕設定
    public static bool TurboLoading
    {
        get
        {
            return _TurboLoading;
        }
        set 
        {
            if (_TurboLoading == value)
                return;
            else
            {
                _TurboLoading = value;
                PlayerPrefs.SetInt("TurboLoading", _TurboLoading ? 1 : 0);
            }
        }
    }
    private static bool _TurboLoading = false;

    public enum LOADING_SPEED
    {
        LOW = 0,
        HIGH = 1,
    }


    /// <summary>
    /// 更換螢幕尺寸
    /// </summary>
    /// <param name="bFullScreen"></param>
    /// <param name="fswd"></param>
    /// <param name="fsht"></param>
    /// <returns></returns>
    public IEnumerator AdjustScreen(bool bFullScreen, int fswd, int fsht)
    {
        CommonFunction.DebugMsg("EDITOR MODE 不支援切換全螢幕");
        yield break;
    }

    IEnumerator AdjustResolutionAndMove(bool isFullscreen, int width, int height)
    {
        Screen.SetResolution(width, height, isFullscreen);
        yield break;
    }

    /// <summary>
    /// 設定相機是否為帶有黑框的比例 或者 滿版比例
    /// </summary>
    /// <param name="bFullScreen"></param>
    /// <param name="fswd"></param>
    /// <param name="fsht"></param>
    public void AdjustCamera(bool bFullScreen, int fswd, int fsht)
    {

        Camera.main.ResetAspect();
    }
    #endregion


    void Start()
    {
        DumpSystemInfo();
        DumpApplicationInfo();
        DumpApplicationPath();

        CommonObject<ClientListener>.Object = new ClientListener();
        ClientTask.CreateInstance();

        /// 讀取載入設定
        Init_PlayerPrefs_TurboLoading();
    }

    void Init_PlayerPrefs_TurboLoading()
    {
        int tmp = PlayerPrefs.GetInt("TurboLoading", 0);
        TurboLoading = tmp == 1 ? true : false;
    }

    void Update()
    {
        ClientTask.Instance.Update();

        /// 不同行為要刪除的Texture
        CheckFreeResourcesTime();


        CoroutinePool.Instance.Update();

        // 切換螢幕狀態
        if (Lastfullscreen != Screen.fullScreen)
        {
            Lastfullscreen = Screen.fullScreen;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && UIStation.Exist<CommonUI>() &&
            UIStation.Class<CommonUI>().IsReady)
        {
            PromptDialog.Instance.ShowMessageAskQuitApp(AskResultToQuitGame);
        }
    }

    private void AskResultToQuitGame(int button)
    {
        PromptDialog.Instance.HideMessageAskQuitApp();

        if (button == 0)
        {
            Quit();
        }
    }

    public void Quit()
    {
        StartCoroutine(CloseApp());
    }

    private IEnumerator CloseApp()
    {
        foreach (Camera c in Camera.allCameras)
        {
            if (c)
            {
                c.enabled = false;
            }
        }
        yield return new WaitForSeconds(2);

        Application.Quit();
    }

    //當物件被Destory時會被呼叫，輔助輸出。
    //OnDestory is called when an object has been Destoryed.
    void OnDestroy()
    {
        CoroutinePool.Instance.StopAllCoroutineEx(this);

        if (ClientTask.Instance != null)
        {
            ClientTask.Instance.Destroy();
            ClientTask.DestroyInstance();
        }

        if (_guiPanelObject != null)
        {
            Destroy(_guiPanelObject);
        }

        Resources.UnloadUnusedAssets();

        ClientListener lis = CommonObject<ClientListener>.Object;
        ObjectInstance.Remove();
    }



    public void DumpSystemInfo()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Operating System: {0}\n", SystemInfo.operatingSystem);
        sb.AppendFormat("Processor Type: {0}\n", SystemInfo.processorType);
        sb.AppendFormat("Processor Count: {0}\n", SystemInfo.processorCount);
        sb.AppendFormat("System Memory Size: {0}\n", SystemInfo.systemMemorySize);
        sb.AppendFormat("Graphics Memory Size: {0}\n", SystemInfo.graphicsMemorySize);
        sb.AppendFormat("Graphics Device Name: {0}\n", SystemInfo.graphicsDeviceName);
        sb.AppendFormat("Graphics Device Vendor: {0}\n", SystemInfo.graphicsDeviceVendor);
        sb.AppendFormat("Graphics Device ID: {0}\n", SystemInfo.graphicsDeviceID);
        sb.AppendFormat("Graphics Device Vendor ID: {0}\n", SystemInfo.graphicsDeviceVendorID);
        sb.AppendFormat("Graphics Device Version: {0}\n", SystemInfo.graphicsDeviceVersion);
        sb.AppendFormat("Graphics Shader Level: {0}\n", SystemInfo.graphicsShaderLevel);
        sb.AppendFormat("Graphics Pixel Fillrate: {0}\n", SystemInfo.graphicsPixelFillrate);
        sb.AppendFormat("Supports Shadows: {0}\n", SystemInfo.supportsShadows);
        sb.AppendFormat("Supports Render Textures: {0}\n", SystemInfo.supportsRenderTextures);
        sb.AppendFormat("Supports Image Effects: {0}\n", SystemInfo.supportsImageEffects);
        sb.AppendFormat("Supports 3D Textures: {0}\n", SystemInfo.supports3DTextures);
        sb.AppendFormat("Supports Compute Shaders: {0}\n", SystemInfo.supportsComputeShaders);
        sb.AppendFormat("Supports Instancing: {0}\n", SystemInfo.supportsInstancing);
        sb.AppendFormat("Supported Render Target Count: {0}\n", SystemInfo.supportedRenderTargetCount);
        sb.AppendFormat("Npot Support: {0}\n", SystemInfo.npotSupport);
        sb.AppendFormat("Device Name: {0}\n", SystemInfo.deviceName);
        sb.AppendFormat("Device Model: {0}\n", SystemInfo.deviceModel);
        sb.AppendFormat("Supports Accelerometer: {0}\n", SystemInfo.supportsAccelerometer);
        sb.AppendFormat("Supports Gyroscope: {0}\n", SystemInfo.supportsGyroscope);
        sb.AppendFormat("Supports Location Service: {0}\n", SystemInfo.supportsLocationService);
        sb.AppendFormat("Supports Vibration: {0}\n", SystemInfo.supportsVibration);
        sb.AppendFormat("Device Type: {0}\n", SystemInfo.deviceType);
        sb.AppendFormat("Max Texture Size: {0}\n", SystemInfo.maxTextureSize);
        sb.AppendFormat("Device Unique Identifier: {0}\n", SystemInfo.deviceUniqueIdentifier);
        sb.AppendFormat("Device IMEI: {0}\n", DeviceIMEI);
        Debug.Log(sb.ToString());
    }
    public void DumpApplicationInfo()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Platform: {0}, Version: {1}, Language: {2}, Internet: {3}\n", Application.platform, Application.unityVersion, Application.systemLanguage, Application.internetReachability);
        sb.AppendFormat("Current Version: {0}\n", AppSettings.AppVersionWithFtpID);
        sb.AppendFormat("Caching {0}, spaceFree = {1}, maxAvailableSpace = {2}, spaceOccupied = {3}, {4}\n", Caching.enabled ? "enabled" : "disabled", Caching.spaceFree, Caching.maximumAvailableDiskSpace, Caching.spaceOccupied, Caching.ready ? "ready" : "not ready");
        sb.AppendFormat("Screen Size: {0} x {1}\n", Screen.width, Screen.height);
        Debug.Log(sb.ToString());
    }
    public void DumpApplicationPath()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("App DataPath: {0}\n", Application.dataPath);
        sb.AppendFormat("App StreamPath: {0}\n", Application.streamingAssetsPath);
        sb.AppendFormat("App PersistentPath: {0}\n", Application.persistentDataPath);
        sb.AppendFormat("App CachePath: {0}\n", Application.temporaryCachePath);
        Debug.Log(sb.ToString());
    }

    string _imei = null;
    public string DeviceIMEI
    {
        get
        {
            if (_imei == null)
            {
#if UNITY_IOS
                _imei = SystemInfo.deviceUniqueIdentifier;
#elif UNITY_ANDROID
                try
                {
                    CommonFunction.DebugMsg("進行獲取IMEI --- 1");
                    AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
                    AndroidJavaObject telMgr = context.Call<AndroidJavaObject>("getSystemService", "phone");
                    _imei = telMgr.Call<string>("getDeviceId");
                }
                catch (Exception ex)
                {
                    CommonFunction.DebugMsg("獲取IMEI失敗1：\n" + ex.Message);
                }

                try
                {
                    if (string.IsNullOrEmpty(_imei))
                    {
                        CommonFunction.DebugMsg("進行獲取IMEI --- 2");

                        AndroidJavaObject jo = new AndroidJavaObject("android.telephony.TelephonyManager");
                        _imei = jo.Call<string>("getDeviceId");
                    }

                }
                catch (Exception ex)
                {
                    CommonFunction.DebugMsg("獲取IMEI失敗2：\n" + ex.Message);
                }

                if (_imei == null)
                    _imei = string.Empty;
#endif
            }
            return _imei;
        }
    }

}
