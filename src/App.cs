/*
 * Builds the game's scene hierarchy at startup and exposes its main nodes through static
 * properties. Run creates the single App and calls Init, which makes a new download Guid and
 * clones the AppLaunch prefab from Resources as Root. It then caches child nodes by path and adds
 * the startup components to the Objects node before the logo movie plays. Every static accessor
 * except fileGuid and Behaviour reads through Instance, so they work only after Run.
 * CalcFitScrrenScale compares the two ScreenFit roots and stores the ratio that FitScrrenScale
 * returns.
 */
using UnityEngine;
using System;

/// <summary>
/// App 初始化
/// -----------
/// 先定義好遊戲階層與名稱
/// 再做相關初始化
/// </summary>
public sealed class App
{
    /// <summary>
    /// Set by Run and again inside Init; the static accessors dereference it and throw if they are
    /// read before Run.
    /// </summary>
    private static App Instance;
    public static string _fileGuid;

    //[遊戲階層]
    private GameObject _goObjects;                          //Objects
    private GameObject _goViews;                            //Views
    private UICamera _uiCamera2D;                           //2D UI Camera
    private GameObject _goObject2D;                         //2D UI
    private GameObject _assetPrefab;                        //Prefab
    private GameObject _clonePrefab;
    private UIRoot _fitWidthRoot;
    private UIRoot _fitHeightRoot;
    /// <summary>
    /// Stays 0 until CalcFitScrrenScale runs; building the hierarchy does not compute it.
    /// </summary>
    private float _fitScrrenScale = 0f;

    /// <summary>
    /// 系統的起始點，提供Root物件當作Unity中的初始節點。
    /// </summary>
    /// <param name="aRoot"></param>
    public static void Run(GameObject aRoot)
    {
        Instance = new App();
        Instance.Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //初始化App
        Instance = this;

        //初始化下載檔案辨識用Guid
        InitDownFileGuid();

        // The hierarchy must exist before the next lines, because they add components to the
        // cached Objects node.
        InitEnvironment();

        _goObjects.AddComponent<MoviePlayer>();
        // Unity calls a component's Awake during AddComponent when the object is active, so
        // FontStation records its Instance here.
        _goObjects.AddComponent<FontStation>();
        _goObjects.AddComponent<UIStation>();
        _goObjects.AddComponent<CoroutineManager>();     //若使用到PreLoader就需初始化
        _goObjects.AddComponent<ResourceStation>();
        _goObjects.AddComponent<GameLaunchTask>();

        MoviePlayer.Instance.PlayLogoMovie();
    }

    /// <summary>
    /// 初始化環境
    /// </summary>
    private void InitEnvironment()
    {
        //初始化場景階層並做Prefab
        InitSceneHierarchy();
    }

    /// <summary>
    /// 攜帶這次啟動下載檔案的Guid
    /// </summary>
    public static string fileGuid
    {
        get
        {
            return _fileGuid;
        }
    }

    /// <summary>
    /// 初始化下載檔案辨識用Guid
    /// </summary>
    public static string InitDownFileGuid()
    {
        //確認在檔案下載完畢後，重新啟動app的guid辨識
        _fileGuid = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
        // A Guid's default string has 36 characters including four hyphens; removing them leaves
        // 32 hex digits, and fileGuid returns the same value.
        return _fileGuid;
    }

    /// <summary>
    /// 初始化場景名稱階層：為了管理方便，一切場景物件的名稱與階層定義在這裡
    /// 階層架構：
    /// 1. Root
    ///     1.1. Objects
    ///     1.2. Views
    ///         1.2.1. 2D UI
    ///             1.2.1.1. Camera
    ///             1.2.1.2. Objects
    ///     1.3. ScreenFit
    ///         1.3.1. FitWidthRoot
    ///         1.3.2. FitHeightRoot
    /// </summary>
    private void InitSceneHierarchy()
    {
        // AppLaunch must sit under a Resources folder; if Load finds nothing, the cast yields null
        // and the next line has no prefab to clone.
        _assetPrefab = Resources.Load("AppLaunch", typeof(GameObject)) as GameObject;
        _clonePrefab = UnityEngine.Object.Instantiate(_assetPrefab) as GameObject;
        // Without the rename, Unity would give the clone its default name with a "(Clone)" suffix.
        _clonePrefab.name = "Root";

        // 修cache 需求，各別捉取找物件的Cache，避免重複搜尋Find funtion
        Transform rootTransform = _clonePrefab.transform;
        // Find takes paths relative to Root and returns null for a missing child, so a renamed
        // node makes .gameObject throw here.
        _goObjects = rootTransform.Find("Objects").gameObject;
        _goViews = rootTransform.Find("Views").gameObject;

        //2D UI
        _uiCamera2D = rootTransform.Find("Views/2D UI/Camera").gameObject.GetComponent<UICamera>();
        _goObject2D = rootTransform.Find("Views/2D UI/Objects").gameObject;

        // 縮放Ｕｉ
        _fitWidthRoot = rootTransform.Find("ScreenFit/FitWidthRoot").GetComponent<UIRoot>();
        _fitHeightRoot = rootTransform.Find("ScreenFit/FitHeightRoot").GetComponent<UIRoot>();
    }

    /// <summary>
    /// 縮放比例
    /// </summary>
    private float CalcScreenScale()
    {
        // Only the x component of each root's scale is compared.
        float widthScale = _fitWidthRoot.transform.localScale.x;
        float heightScale = _fitHeightRoot.transform.localScale.x;

        // 特別註解，參數iPhone5,16:9, ipad 4:3提供兩個不同比例
        // 比例差距過大縮放倍數
        if (widthScale > heightScale)
        {
            // The larger scale is divided by the smaller, so the ratio is at least 1 for positive
            // scales; for example, width 0.003 and height 0.0025 give 1.2, and equal scales give
            // 1.
            _fitScrrenScale = widthScale / heightScale;
        }
        else
        {
            _fitScrrenScale = heightScale / widthScale;
        }
        
        // The value is also kept in _fitScrrenScale, where FitScrrenScale reads it.
        return _fitScrrenScale;
    }

    /// <summary>
    /// Prefab 場景的根節點
    /// </summary>
    public static GameObject Root
    {
        get { return Instance._clonePrefab; }
    }

    /// <summary>
    /// 具有物件的Tools屬性
    /// </summary>
    public static GameObject goObjects
    {
        get { return Instance._goObjects; }
    }

    /// <summary>
    /// 不具有物件功能，通常只是為了容納開啟的View功能
    /// </summary>
    public static GameObject goViews
    {
        get { return Instance._goViews; }
    }

    /// <summary>
    /// 2D UI Camera
    /// </summary>
    public static UICamera UICamera2D
    {
        get { return Instance._uiCamera2D; }
    }

    /// <summary>
    /// 2D UI Obj
    /// </summary>
    public static GameObject UIGameObject2D
    {
        get { return Instance._goObject2D; }
    }

    /// <summary>
    /// 掛載協程用的元件，第一次取用時加到 Objects 上
    /// </summary>
    public static MonoBehaviour Behaviour
    {
        get
        {
            // Created on first read; Unity's overloaded null check also counts a destroyed host as
            // null. Before Run, a standalone AppBehaviour object hosts it instead of Objects.
            if (_behaviour == null)
            {
                GameObject host = (Instance != null) ? Instance._goObjects : new GameObject("AppBehaviour");
                _behaviour = host.AddComponent<BehaviourHost>();
            }
            return _behaviour;
        }
    }
    private static MonoBehaviour _behaviour;

    /// <summary>
    /// An empty concrete type that gives AddComponent something to attach; Behaviour is its only
    /// use.
    /// </summary>
    private sealed class BehaviourHost : MonoBehaviour
    {
    }

    /// <summary>
    ///  ＦＩＴ螢幕大小計算後的倍數
    /// </summary>
    public static float FitScrrenScale
    {
        get { return Instance._fitScrrenScale; }
    }
    public static float CalcFitScrrenScale()
    {
        // Recomputes from the current root scales on each call and refreshes FitScrrenScale.
        return Instance.CalcScreenScale();
    }
}
