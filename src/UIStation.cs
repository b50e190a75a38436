/*
 * Keeps one UIController slot per registered UI type, loads the asset bundles each type needs, and
 * routes UICamera input to the controller that owns the touched object. LoadDependencies queues a
 * type, and LoadProcess waits until that type is at the head of the queue. It then loads the atlas
 * bundles, then the control bundles, then the type's own prefab bundle, and hands the prefab to
 * the controller through RETURN_TAG_GUI. _allAssetBundle maps each bundle name to its loaded
 * bundle, and _allAssetBundleReference counts which types use each bundle, so shared atlases and
 * controls are loaded once. Unload only marks a type; the controller is destroyed and its bundles
 * released on the next Update through ClearGarbage, where a bundle is unloaded once no type
 * references it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIStation : MonoBehaviour
{
    #region 全域變數
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static Class and Exist helpers read it, so they
    /// need a live station.
    /// </summary>
    public static UIStation Instance { get; private set; }

    /// <summary>
    /// With this true, LoadAtlasTexture loads atlases from the ".o" files through WWW instead of
    /// the ".unity3d" files through AssetReader.
    /// </summary>
    private const bool _IsCompressAtlas = true;
    public static bool IsCompressAtlas
    {
        get { return _IsCompressAtlas; }
    }
    /// <summary>
    /// Keys are the registered types, added only in Init; a value stays null until Class creates
    /// the component, and ClearGarbage sets it back to null. SetPrefabUI never adds keys, so
    /// unregistered types are ignored.
    /// </summary>
    protected Dictionary<Type, UIController> _allUI;
    /// <summary>
    /// Types waiting to be destroyed; while DestroyGarbage is non-null, the next Update runs
    /// ClearGarbage.
    /// </summary>
    protected List<Type> _Garbage;
    protected Action DestroyGarbage;

    /// <summary>
    /// Key is the first '|' field of a line and value is the whole split line, with the key still
    /// at index 0, which is why every loop over these arrays starts at 1. For example,
    /// "ShopUI|Common|Shop" gives key "ShopUI" and bundle names "Common" and "Shop".
    /// </summary>
    private Dictionary<string, string[]> _allTypeAtlas = new Dictionary<string, string[]>(GameRegistry.UI.Length);
    private Dictionary<string, string[]> _allTypePrefabList = new Dictionary<string, string[]>(GameRegistry.UI.Length);
    /// <summary>
    /// One list entry is added per load of a type and one is removed per unload; when a list
    /// becomes empty, its bundle is unloaded.
    /// </summary>
    private Dictionary<AssetBundle, List<Type>> _allAssetBundleReference = new Dictionary<AssetBundle, List<Type>>();
    /// <summary>
    /// A name can map to null while its bundle is not loaded or failed to load; the loaders treat
    /// null as "load again".
    /// </summary>
    private Dictionary<string, AssetBundle> _allAssetBundle = new Dictionary<string, AssetBundle>();
    protected List<string> _requestAtlas = new List<string>();
    /// <summary>
    /// Parallel to GameRegistry.UI by index; holds each type's load start time, which is only used
    /// for the timing log in RETURN_TAG_GUI.
    /// </summary>
    private DateTime[] _loadTimes;

    private void Awake ()
	{
        Instance = this;
        Init();
    }
    /// <summary>
    /// Assigning (not adding) the UICamera delegates makes this station the only receiver of those
    /// events. Null and duplicate registry entries are skipped, so each type gets exactly one slot.
    /// </summary>
    private void Init()
    {
        UICamera.onClick = OnClick;
        UICamera.onDoubleClick = OnDoubleClick;
        UICamera.onHover = OnHover;
        UICamera.onPress = OnPress;
        UICamera.onSelect = OnSelect;
        UICamera.onScroll = OnScroll;
        UICamera.onDrag = OnDrag;
        UICamera.onDrop = OnDrop;
        UICamera.onKey = OnKey;
        UICamera.onTooltip = OnTooltip;

        _allUI = new Dictionary<Type, UIController>(GameRegistry.UI.Length);
        _Garbage = new List<Type>(GameRegistry.UI.Length);
        _loadTimes = new DateTime[GameRegistry.UI.Length];
        foreach (Type itemType in GameRegistry.UI)
        {
            if (itemType == null) { continue; }
            if (_allUI.ContainsKey(itemType)) { continue; }

            _allUI.Add(itemType, null);
        }
        LoadAtlasList();
    }
    /// <summary>
    /// In editor-asset mode the table stays empty, so atlas loading and unloading find nothing.
    /// Dictionary.Add throws if two lines start with the same name.
    /// </summary>
    private void LoadAtlasList()
    {
        if (GlobalDefine.LOAD_EDITOR_ASSET) { return; }

        foreach (string item in GlobalData.AtlasList)
        {
            string[] items = item.Split('|');
            _allTypeAtlas.Add(items[0], items);
        }
    }
    /// <summary>
    /// Init does not call this, so it has to run before LoadDependencies or no control bundles are
    /// found. The file is LZMA-decoded in place. If decoding fails, the error is logged and the
    /// table stays empty. In editor-asset mode it returns at once, which also leaves
    /// LoadControlDependencies with nothing to load.
    /// </summary>
    public void LoadControlPrefabList()
    {
        if (GlobalDefine.LOAD_EDITOR_ASSET) { return; }

        string assetPath = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "Manifest", "ControlList.bin");
        Byte[] contentBytes = CFile.ReadAllBytes(assetPath);

        if (!CompressProcess.DecodeLzma(ref contentBytes))
        {
            Debug.LogError("讀取檔案失敗：Manifest/ControlList.bin");
        }
        else if (contentBytes.Length > 0)
        {
            MemoryStream memoryStream = new MemoryStream(contentBytes);
            StreamReader sr = new StreamReader(memoryStream);
            while (!sr.EndOfStream)
            {
                string index = sr.ReadLine();
                string[] items = index.Split('|');
                _allTypePrefabList.Add(items[0], items);
            }
            sr.Close();
            memoryStream.Close();
        }
    }

    //調用 LoadUIPrefab
    public void LoadDependencies(Type findType)
    {
        // A type already waiting or loading is ignored, so it is never loaded twice at the same
        // time; every accepted call starts its own LoadProcess.
        if (findType == null) { return; }
        if (_TypeRequests.Contains(findType)) { return; }

        _TypeRequests.Add(findType);
        StartCoroutine(LoadProcess(findType));
    }
    /// <summary>
    /// FIFO queue shared by all LoadProcess coroutines; only the coroutine whose type is at index 0
    /// does any work.
    /// </summary>
    private List<Type> _TypeRequests = new List<Type>();
    /// <summary>
    /// Polls once per frame until its type reaches the head, so loads run one at a time in request
    /// order; it gives up if the queue empties. The head is removed once the prefab load is
    /// started. In bundle mode that load runs in its own coroutine, so the next type can begin
    /// before RETURN_TAG_GUI has run.
    /// </summary>
    private IEnumerator LoadProcess(Type findType)
    {
        while (true)
        {
            if (_TypeRequests.Count <= 0) { yield break; }
            if (_TypeRequests[0] == findType) { break; }

            yield return null;
        }

        int index = Array.IndexOf(GameRegistry.UI, findType);
        if (index >= 0)
        {
            _loadTimes[index] = DateTime.Now;
        }
        // The atlas step is awaited because the compressed atlases arrive through WWW over several
        // frames; the control and prefab steps start only after it finishes.
        yield return StartCoroutine(LoadAtlasTexture(findType));
        LoadControlDependencies(findType);
        LoadUIPrefab(findType);

        _TypeRequests.RemoveAt(0);
    }
    //載入圖集
    private IEnumerator LoadAtlasTexture(Type findType)
    {
        if (GlobalDefine.LOAD_EDITOR_ASSET) { yield break; }

        string[] atlasList;
        if (_allTypeAtlas.TryGetValue(findType.Name, out atlasList))
        {
            for (int i = 1 ; i < atlasList.Length ; i++)
            {
                string prefabName = atlasList[i];

                AssetBundle assetBundle;
                if (!_allAssetBundle.TryGetValue(prefabName, out assetBundle))
                {
                    _allAssetBundle.Add(prefabName, null);
                }

                // 可能不同資產套件使用相同圖集，圖集檔名
                if (assetBundle == null)
                {
                    if (IsCompressAtlas)
                    {
                        //--壓縮版.o
                        string assetPath = string.Format("{0}{1}{2}", "Atlas/", prefabName, ".o");
                        string url = "file:///" + AssetReader.GetReadPath(assetPath);
                        WWW www = new WWW(url);
                        yield return www;
                        // A load counts as successful only with no error and a non-null bundle;
                        // both failure cases are logged with the URL.
                        if (www.error == null && www.assetBundle)
                        {
                            assetBundle = www.assetBundle;
                            _allAssetBundle[prefabName] = www.assetBundle;
                        }
                        else if (www.error != null)
                        {
                            Debug.LogError(string.Format("載入UI圖集失敗：{0}\n{1}", url, www.error));
                        }
                        else
                        {
                            Debug.LogError(string.Format("載入UI圖集失敗：{0}", url));
                        }
						www.Dispose ();
                    }
                    else
                    {
                        string assetPath = string.Format("{0}{1}{2}", "Atlas/", prefabName, ".unity3d");
                        assetBundle = AssetReader.CreateAssetBundle(assetPath);
                        _allAssetBundle[prefabName] = assetBundle;
                    }
                }

                if (assetBundle == null) { continue; }
                List<Type> typeList;
                if (!_allAssetBundleReference.TryGetValue(assetBundle, out typeList))
                {
                    typeList = new List<Type>();
                    _allAssetBundleReference.Add(assetBundle, typeList);
                }
                typeList.Add(findType);
            }
        }
    }
    /// <summary>
    /// Loads the bundle synchronously, waits one frame, and then passes it on. The url field holds
    /// the asset path, because RETURN_TAG_GUI finds the UI type from its file name. A null callback
    /// loads nothing.
    /// </summary>
    private IEnumerator LoadAssetBundleFile(string assetPath, Action<DownloadingProcess> action)
    {
        if (action == null) { yield break; }
        AssetBundle assetBundle = AssetReader.CreateAssetBundle(assetPath);
        yield return null;

        DownloadingProcess process = new DownloadingProcess(null);
        process.assetBundle = assetBundle;
        process.url = assetPath;
        action.Invoke(process);
    }
    //載入控制項
    private void LoadControlDependencies(Type findType)
    {
        string findName = findType.Name;

        //載入控制項 
        string[] allPrefabName;
        if (_allTypePrefabList.TryGetValue(findName, out allPrefabName))
        {
            AssetBundle assetBundle;
            string assetPath;
            List<Type> typeList;
            for (int i = 1 ; i < allPrefabName.Length ; i++)
            {
                //取得資產套件的檔名
                string prefabName = allPrefabName[i];
                if (!_allAssetBundle.TryGetValue(prefabName, out assetBundle))
                {
                    _allAssetBundle.Add(prefabName, null);
                }

                // 可能不同資產套件使用相同控制項，控制項檔名
                if (assetBundle == null)
                {
                    assetPath = string.Format("{0}{1}{2}", "UI/", prefabName, ".unity3d");
                    assetBundle = AssetReader.CreateAssetBundle(assetPath);
                    _allAssetBundle[prefabName] = assetBundle;
                }

                if (!_allAssetBundleReference.TryGetValue(assetBundle, out typeList))
                {
                    typeList = new List<Type>();
                    _allAssetBundleReference.Add(assetBundle, typeList);
                }
                typeList.Add(findType);
            }
        }
    }
    /// <summary>
    /// In editor-asset mode the prefab is read straight from the project folder and passed to the
    /// GameObject overload of RETURN_TAG_GUI. Otherwise the "UI/&lt;TypeName&gt;.unity3d" bundle is
    /// loaded and the method group resolves to the DownloadingProcess overload.
    /// </summary>
    private void LoadUIPrefab(Type findType)
    {
        if (GlobalDefine.LOAD_EDITOR_ASSET)
        {
            string assetPath = "Assets/_ART/UI/Prefabs/" + findType.Name + ".prefab";
            GameObject gameObject = Resources.LoadAssetAtPath(assetPath, typeof(GameObject)) as GameObject;
            this.RETURN_TAG_GUI(findType, gameObject);
        }
        else
        {
            string assetPath = string.Format("{0}{1}{2}", "UI/", findType.Name, ".unity3d");
            StartCoroutine(this.LoadAssetBundleFile(assetPath, this.RETURN_TAG_GUI));
        }
    }

    #endregion

    #region 類別存取
    //取得
    public bool GetPrefabUI<TUI>(out UIController ui) where TUI : UIController
    {
        // Returns true for any registered type even when no controller exists yet, so callers must
        // still check ui for null.
        Type itemType = typeof(TUI);
        return _allUI.TryGetValue(itemType, out ui);
    }
    //設定
    public void SetPrefabUI<TUI>(UIController ui) where TUI : UIController
    {
        UIController exist;
        if (GetPrefabUI<TUI>(out exist))
        {
            _allUI[typeof(TUI)] = ui;
        }
    }
    public void SetPrefabUI(Type classType, UIController ui)
    {
        if (_allUI.ContainsKey(classType))
        {
            _allUI[classType] = ui;
        }
    }
    //取得
    public bool GetPrefabUI(Type type, out UIController ui)
    {
        return _allUI.TryGetValue(type, out ui);
    }

    #endregion

    #region 通用方法
    //回傳控制項
    public static TUI Class<TUI>() where TUI : UIController
    {
        // An unregistered type logs an error and returns null. On the first call for a registered
        // type, a GameObject named after the type is created under App.UIGameObject2D with
        // identity local position, rotation and scale, and the component is stored; later calls
        // return the stored one.
        UIController prefabUI;
        if (!UIStation.Instance.GetPrefabUI<TUI>(out prefabUI))
        {
            Debug.LogError(string.Format("使用者介面沒有註冊型別：{0}", typeof(TUI).Name));
            return null;
        }

        bool isNull = prefabUI == null;
        if (isNull)
        {
            Type itemType = typeof(TUI);
            prefabUI = new GameObject(itemType.Name)
            {
                transform =
                {
                    parent = App.UIGameObject2D.transform,
                    localPosition = Vector3.zero,
                    localEulerAngles = Vector3.zero,
                    localScale = Vector3.one
                }
            }.AddComponent<TUI>();
            UIStation.Instance.SetPrefabUI<TUI>(prefabUI);
        }

        return prefabUI as TUI;
    }
    //隱藏所有控制項
    public void HideAllUI()
    {
        foreach (UIController item in this._allUI.Values)
        {
            // Unity's bool conversion makes this skip both null and destroyed controllers. The two
            // names are GameObject names, which Class sets to the type name, so those two UIs are
            // left visible.
            if (item == false) { continue; }
            if (item.name == "CommonUI") { continue; }
            if (item.name == "BackGroundUI") { continue; }
            item.Visible = false;
        }
    }
    //回傳控制項
    public static UIController Class(string uiName)
    {
        try
        {
            UIController prefabUI;
            // A name that Type.GetType cannot resolve returns null without logging; any exception
            // during creation is logged and also returns null.
            Type itemType = Type.GetType(uiName);
            if (itemType == null)
            {
                return null;
            }
            if (!UIStation.Instance._allUI.TryGetValue(itemType, out prefabUI))
            {
                Debug.LogError(string.Format("使用者介面沒有註冊型別：{0}", itemType.Name));
                return null;
            }

            bool isNull = prefabUI == null;
            if (isNull)
            {
                prefabUI = new GameObject(itemType.Name)
                {
                    transform =
                    {
                        parent = App.UIGameObject2D.transform,
                        localPosition = Vector3.zero,
                        localEulerAngles = Vector3.zero,
                        localScale = Vector3.one
                    }
                }.AddComponent(itemType) as UIController;
                UIStation.Instance.SetPrefabUI(itemType, prefabUI);
            }

            return prefabUI as UIController;
        }
        catch (Exception ex)
        {
            CommonFunction.DebugError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            return null;
        }
    }
    //判斷控件是否存在
    public static bool Exist<TUI>() where TUI : UIController
    {
        UIController ui;
        UIStation.Instance.GetPrefabUI<TUI>(out ui);
        return ui != null;
    }
    public static bool Exist(string uiName)
    {
        try
        {
            // The indexer throws for a name that resolves to no type or to an unregistered type;
            // the catch turns both into false.
            UIController ui = UIStation.Instance._allUI[Type.GetType(uiName)];
            return ui != null;
        }
        catch
        {
            return false;
        }
    }
    //卸下控制項
    public void Unload(Type type)
    {
        if (type == null) { return; }

        UIController ui;
        if (GetPrefabUI(type, out ui) && ui != null)
        {
            _Garbage.Add(type);
            DestroyGarbage = new Action(ClearGarbage);
        }
    }
    public void CancelUnload(Type type)
    {
        if (_Garbage.Contains(type))
        {
            _Garbage.Remove(type);

            if (_Garbage.Count <= 0)
            {
                DestroyGarbage = null;
            }
        }
    }
    /// <summary>
    /// Walks the list backwards so RemoveAt does not shift entries still to be visited. Every
    /// queued type has its controller destroyed and its control bundle references released. The
    /// atlas references are kept only when Client.TurboLoading is on and the controller's
    /// AlwaysUnload is false. Unused assets are then unloaded and a garbage collection is forced.
    /// </summary>
    public void ClearGarbage()
    {
        {
            //執行任務
            UIController ui;
            Type itemType;

            for (int i = _Garbage.Count - 1 ; i >= 0 ; i--)
            {
                bool doUnload = true;

                itemType = _Garbage[i];
                if (GetPrefabUI(itemType, out ui) && ui != null)
                {
                    // doUnload can only turn false here, so a type whose controller is already
                    // gone always releases its atlases.
                    if (Client.TurboLoading && !ui.AlwaysUnload)
                    {
                        doUnload = false;
                    }

                    _allUI[itemType] = null;
                    // Passing true to DestroyImmediate also allows destroying asset objects; the
                    // slot is cleared first, so Class will build a new controller afterwards.
                    UnityEngine.Object.DestroyImmediate(ui.gameObject, true);
                    ui = null;
                    _Garbage.RemoveAt(i);
                }
                else
                {
                    _Garbage.RemoveAt(i);
                }
                UnloadPrefabAssetBundle(itemType);
                if (doUnload)
                {
                    UnloadAtlasTexture(itemType);
                }
            }
        }
        DestroyGarbage = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    //載入Prefab完成
    private void RETURN_TAG_GUI(Type findType, GameObject assetPrefab)
    {
        CommonFunction.DebugMsg(string.Format("載入UI完成：{0}", findType.Name));

        CommonObject<ImageManager>.Object.UnloadUnusedAssets();

        if (Array.IndexOf(GameRegistry.UI, findType) < 0)
        {
            Debug.LogError(string.Format("找不到註冊的UI型別：{0}", findType.Name));
            return;
        }

        UIController ui;
        if (GetPrefabUI(findType, out ui) && ui != null)
        {
            if (ui.HasPrefabObject)
            {
                Debug.LogError(string.Format("重複載入UI：{0}", findType.Name));
                return;
            }

            ui.LoadPrefab(assetPrefab);
        }
    }
    /// <summary>
    /// The type is found by matching the bundle file name to a registered type name, and the first
    /// match wins. For example, "UI/ShopUI.unity3d" gives "ShopUI". The bundle is unloaded with
    /// false only when its prefab was given to a controller, so the loaded objects stay alive. In
    /// every other case Unload(true) also destroys whatever was loaded from it.
    /// </summary>
    private void RETURN_TAG_GUI(DownloadingProcess process)
    {
        CommonObject<ImageManager>.Object.UnloadUnusedAssets();

        Type assetType;
        Type findType = null;
        int? index = null;
        string loadName = Path.GetFileNameWithoutExtension(process.url);
        for (int i = 0 ; i < GameRegistry.UI.Length ; i++)
        {
            assetType = GameRegistry.UI[i];
            if (assetType == null)
            {
                continue;
            }

            if (string.Compare(assetType.Name, loadName) == 0)
            {
                index = i;
                findType = assetType;
                break;
            }
        }

        bool unloadUnusedAssets = true;
        if (findType == null)
        {
            Debug.LogError(string.Format("找不到註冊的UI型別：{0}", loadName));
            
        }
        else
        {
            DateTime endTime = DateTime.Now;
            TimeSpan diffTime = endTime - _loadTimes[index.Value];
            CommonFunction.DebugMsg(string.Format("載入UI完成：{0}  開始時間={1}  完成時間={2}  耗時={3}", process.url, _loadTimes[index.Value], endTime, diffTime));

            UIController ui;
            if (GetPrefabUI(findType, out ui) && ui != null)
            {
                if (ui.HasPrefabObject)
                {
                    Debug.LogError(string.Format("重複載入UI：{0}", findType.Name));
                }
                else
                {
                    GameObject prefabObject = process.assetBundle.Load(findType.Name, typeof(GameObject)) as GameObject;
                    ui.LoadPrefab(prefabObject);
                    unloadUnusedAssets = false;
                }
            }
        }
        process.assetBundle.Unload(unloadUnusedAssets);
    }
    //釋放圖集
    public void UnloadAtlasTexture(Type type)
    {
        if (GlobalDefine.LOAD_EDITOR_ASSET) { return; }
        if (type == null) { return; }

        string[] atlasList;
        if (!_allTypeAtlas.TryGetValue(type.Name, out atlasList)) { return; }
        
        AssetBundle assetBundle;
        List < Type > typeList;
        for (int i = 1 ; i < atlasList.Length ; i++)
        {
            string prefabName = atlasList[i];
            if (!_allAssetBundle.TryGetValue(prefabName, out assetBundle) || assetBundle == null) { continue; }
            if (!_allAssetBundleReference.TryGetValue(assetBundle, out typeList)) { continue; }

            typeList.Remove(type);
            if (typeList.Count <= 0)
            {
                _allAssetBundleReference.Remove(assetBundle);
                _allAssetBundle.Remove(prefabName);
                assetBundle.Unload(true);
            }
        }
    }
    /// <summary>
    /// Mirror of UnloadAtlasTexture for the control bundles listed in ControlList.bin; it has no
    /// editor-mode check, because that table is empty in editor mode.
    /// </summary>
    private void UnloadPrefabAssetBundle(Type type)
    {
        string typeName = type.Name;

        string[] allPrefabName;
        if (!_allTypePrefabList.TryGetValue(typeName, out allPrefabName)) { return; }

        AssetBundle assetBundle;
        List<Type> typeList;
        for (int i = 1 ; i < allPrefabName.Length ; i++)
        {
            if (!_allAssetBundle.TryGetValue(allPrefabName[i], out assetBundle)) { continue; }
            if (assetBundle == null) { continue; }
            if (!_allAssetBundleReference.TryGetValue(assetBundle, out typeList)) { continue; }
            if (typeList == null) { continue; }

            typeList.Remove(type);
            if (typeList.Count <= 0)
            {
                Debug.Log("釋放AssetBundle：" + allPrefabName[i]);
                _allAssetBundleReference.Remove(assetBundle);
                _allAssetBundle.Remove(allPrefabName[i]);
                assetBundle.Unload(true);
            }
        }
    }

    #endregion

    #region Mono事件
    /// <summary>
    /// Each live controller's UpdateAutoUnload runs before pending garbage, so any Unload those
    /// callbacks request is processed in the same frame.
    /// </summary>
    private void Update()
    {
        foreach (var item in _allUI.Values)
        {
            if (!item) { continue; }
            if (item.UpdateAutoUnload != null)
            {
                item.UpdateAutoUnload.Invoke();
            }
        }
        if (DestroyGarbage != null)
        {
            DestroyGarbage.Invoke();
        }
    }
    /// <summary>
    /// Pending unloads are flushed before _allUI and Instance are dropped, because ClearGarbage
    /// needs both.
    /// </summary>
    private void OnDestroy()
    {
        if (DestroyGarbage != null)
        {
            DestroyGarbage.Invoke();
        }
        _allUI = null;
        Instance = null;
    }
    //刪除全部控制項
    private void ClearAll()
    {
        if (_allUI != null)
        {
            foreach (var item in _allUI.Values)
            {
                if (item != null)
                {
                    UnityEngine.Object.DestroyImmediate(item.gameObject, true);
                }
            }
            _allUI.Clear();
        }
    }
    //關閉所有視窗
    public void CloseAll()
    {
    }
    #endregion

    #region 原本控制項事件
    /// <summary>
    /// Every input handler below follows the same pattern: FindUI finds the nearest controller at
    /// or above the object, and the event is forwarded only when that controller's EventHandler has
    /// the matching delegate set.
    /// </summary>
    private void OnHover(GameObject go, bool isHover)
    {
        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnHover != null)
        {
            controller.EventHandler.OnHover(go, isHover);
        }
    }
    private void OnPress(GameObject go, bool isPressed)
    {
        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnPress != null)
        {
            controller.EventHandler.OnPress(go, isPressed);
        }
    }
    private void OnSelect(GameObject go, bool selected)
    {
        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnSelect != null)
        {
            controller.EventHandler.OnSelect(go, selected);
        }
    }
    private void OnClick(GameObject go)
    {
        // The click sound is handled before the controller lookup, so it plays even when no
        // controller owns the object.
        TriggetSound(go);

        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnClick != null)
        {
            controller.EventHandler.OnClick(go);
        }
    }
    private void OnDoubleClick(GameObject go)
    {
        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnDoubleClick != null)
        {
            controller.EventHandler.OnDoubleClick(go);
        }
    }
    private void OnDrag(GameObject go, Vector2 delta)
    {
        UIController controller = FindUI(go);
        if (controller
            && controller.EventHandler.OnDrag != null)
        {
            controller.EventHandler.OnDrag(go, delta);
        }
    }
    private void OnDrop(GameObject go, GameObject draggedObject)
    {
        UIController controller = FindUI(go);
        if (controller && controller.EventHandler.OnDrop != null)
        {
            controller.EventHandler.OnDrop(go, draggedObject);
        }
    }
    private void OnScroll(GameObject go, float delta)
    {
        UIController controller = FindUI(go);
        if (controller && controller.EventHandler.OnScroll != null)
        {
            controller.EventHandler.OnScroll(go, delta);
        }
    }
    private void OnKey(GameObject go, KeyCode key)
    {
        UIController controller = FindUI(go);
        if (controller && controller.EventHandler.OnKey != null)
        {
            controller.EventHandler.OnKey(go, key);
        }
    }
    private void OnTooltip(GameObject go, bool state)
    {
        UIController controller = FindUI(go);
        if (controller && controller.EventHandler.OnTooltip != null)
        {
            controller.EventHandler.OnTooltip(go, state);
        }
    }
    /// <summary>
    /// Checks go itself first and then each parent, and the first UIController found wins; a null
    /// or destroyed object, or a chain without a controller, gives null.
    /// </summary>
    private UIController FindUI(GameObject go)
    {
        UIController findController = null;
        if (go)
        {
            //尋找根
            Transform rootTransform = go.transform;
            for ( ; rootTransform != null ; rootTransform = rootTransform.parent)
            {
                findController = rootTransform.GetComponent<UIController>();
                if (findController)
                {
                    break;
                }
            }
        }
        return findController;
    }
    /// <summary>
    /// Acts only when the object has a UIPlaySound with no clip. It assigns the shared click clip
    /// and plays it through AudioClipManager; after that the clip is set, so later clicks skip this
    /// branch.
    /// </summary>
    private static void TriggetSound(GameObject go)
    {
        UIPlaySound playSound = go.GetComponent<UIPlaySound>();
        if (playSound == null) { return; }

        if (playSound.audioClip == null)
        {
            playSound.audioClip = AudioClipManager.Instance.GetClip(eSoundItem.ClikSound);
            AudioClipManager.Instance.PlayAudio(eSoundItem.ClikSound);
        }
    }
    #endregion
}
