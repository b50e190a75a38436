/*
 * Manages a UI window whose prefab is loaded on demand and may be unloaded after it is hidden.
 * Show records the wish to be visible and, when not ready, asks UIStation to load the dependencies
 * for this runtime type. LoadPrefab takes the loaded prefab, clones it under this object on the UI
 * layer, hands its objects to the subclass, calls Create and then replays the remembered
 * visibility. Hide deactivates the clone and starts the auto-unload timer, which advances each
 * time UpdateAutoUnload is invoked; showing again cancels a pending unload.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIController : MonoBehaviour
{
    public const float AUTO_UNLOAD_WAIT_SECOND = 0.0f;
    private GameObject _PrefabObject;
    /// <summary>
    /// Holds the requested visibility even before the prefab exists; LoadPrefab reads it to choose
    /// Show or Hide.
    /// </summary>
    private bool _Visible = false;
    /// <summary>
    /// Set by Load and cleared at the start of LoadPrefab, so a second request is blocked while one
    /// is pending.
    /// </summary>
    private bool _IsLoading = false;
    private bool _IsLoaded = false;
    /// <summary>
    /// Becomes true only after Attach or AttachPrefab, and then Create, finish without throwing.
    /// </summary>
    private bool _IsReady = false;

    /// <summary>
    /// Dereferenced without a null check in OnDestroy, Show(action), Hide(action), ShowForm and
    /// HideForm, so it must be set before any of them runs.
    /// </summary>
    public UIEvent EventHandler;
    public bool AlwaysUnload = false;
    /// <summary>
    /// Holds AutoUnlodForm while an unload is pending and is null once the window is visible; this
    /// class never invokes it, so the unload advances only when a caller does.
    /// </summary>
    public System.Action UpdateAutoUnload;
    /// <summary>
    /// Zero means no unload timer is running; otherwise it holds the realtime at which hiding
    /// started.
    /// </summary>
    private float _timeAutoUnload = 0f;
    public bool AutoZOrder = true;
    public bool AutoUnload = true;


    /// <summary>
    /// 建立物件時對取得的 PrefabObject 進行初始化
    /// </summary>
    protected virtual void AttachPrefab(GameObject[] allObject) { }


    protected virtual void Create() { }


    protected virtual void OnDestroy()
    {
        this._PrefabObject = null;
        EventHandler.OnShowForm = null;
        EventHandler.OnHideForm = null;
    }

    public bool HasPrefabObject
    {
        get { return (this._PrefabObject != null); }
    }

    public bool Visible
    {
        get { return this._Visible; }
        set
        {
            // Assigning the current value does nothing, so callbacks do not fire again; calling
            // Show or Hide directly has no such guard.
            if (this._Visible == value) return;
            if (value)
                this.Show();
            else
                this.Hide();
        }
    }

    protected bool IsLoading
    {
        get { return this._IsLoading; }
    }

    protected bool IsLoaded
    {
        get { return this._IsLoaded; }
    }

    public bool IsReady
    {
        get
        {
            // Reading IsReady starts a load as a side effect, and it stays false until LoadPrefab
            // succeeds.
            if (!this._IsReady)
                Load();
            return this._IsReady;
        }
    }

    /// <summary>
    /// 取得 UI Prefab 物件
    /// </summary>
    protected GameObject PrefabObject
    {
        get { return this._PrefabObject; }
        set { this._PrefabObject = value; }
    }

    /// <summary>
    /// 向 UIStation 請求，Load UI 的物件
    /// </summary>
    private void Load()
    {
        // Each condition blocks a repeat request; for example, a second Show during loading finds
        // _IsLoading true and returns.
        if (!this._IsReady && !this._IsLoaded && !this._IsLoading && !HasPrefabObject)
        {
            this._IsLoading = true;
            // Passes the runtime subclass type, not UIController.
            UIStation.Instance.LoadDependencies(GetType());
        }
    }

    public void Unload()
    {
        // Unload deactivates this controller's own GameObject; the activeSelf check means
        // UIStation hears of it once until CancelUnload reactivates it.
        if (!gameObject.activeSelf)
            return;

        gameObject.SetActive(false);
        UIStation.Instance.Unload(GetType());
    }

    private void CancelUnload()
    {
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        UIStation.Instance.CancelUnload(GetType());
    }

    /// <summary>
    /// 顯示 UI Prefab 的資料
    /// </summary>
    public virtual void Show()
    {
        ShowForm();
    }

    public void Show(System.Action action)
    {
        // The action replaces any earlier one and stays for later plain Show calls until it is
        // replaced or OnDestroy clears it.
        EventHandler.OnShowForm = action;
        Show();
    }

    /// <summary>
    /// 隱藏 UI Prefab 的資訊
    /// </summary>
    public virtual void Hide()
    {
        HideForm();
    }

    public void Hide(System.Action action)
    {
        EventHandler.OnHideForm = action;
        Hide();
    }

    public void Toggle()
    {
        if (this._Visible)
            Hide();
        else
            Show();
    }

    /// <summary>
    /// 顯示 UI 視窗的實作
    /// </summary>
    private void ShowForm()
    {
        // _Visible is set before the ready check so a Show made during loading is remembered and
        // replayed by LoadPrefab.
        this._Visible = true;
        if (!this._IsReady)
        {
            Load();
        }
        else
        {
            this._PrefabObject.SetActive(this._Visible);
            if (EventHandler.OnShowForm != null)
                EventHandler.OnShowForm();

            // With _Visible true, this resets the timer and, if the window was unloaded,
            // reactivates it.
            AutoUnlodForm();
        }
    }

    /// <summary>
    /// 隱藏 UI 視窗的實作
    /// </summary>
    private void HideForm()
    {
        this._Visible = false;
        // Before the prefab exists, Hide only records the state; no callback or timer runs.
        if (this._PrefabObject == null)
            return;
        this._PrefabObject.SetActive(this._Visible);

        if (EventHandler.OnHideForm != null)
            EventHandler.OnHideForm();

        AutoUnlodForm();
    }

    private void AutoUnlodForm()
    {
        // There are three cases. Visible, or AutoUnload off, resets the timer and cancels any
        // unload. Hidden without a timer stores the current realtime and registers itself as
        // UpdateAutoUnload. Hidden with a timer unloads once realtime reaches the stored value. If
        // hidden at 12.0, the stored time is 12.0, so the first later invocation unloads with no
        // added wait.
        if (!AutoUnload || this._Visible)
        {
            this._timeAutoUnload = 0f;
            UpdateAutoUnload = null;
            CancelUnload();
        }
        else if (this._timeAutoUnload <= 0f)
        {
            this._timeAutoUnload = Time.realtimeSinceStartup;
            UpdateAutoUnload = AutoUnlodForm;
        }
        else if (Time.realtimeSinceStartup >= this._timeAutoUnload)
        {
            this._timeAutoUnload = 0f;
            Unload();
        }
    }

    /// <summary>
    /// 進行 UI Prefab 的物件初始化
    /// </summary>
    public void LoadPrefab(GameObject iOgj)
    {
        // Cleared before the null check so that a null prefab still leaves Load free to request
        // again.
        this._IsLoading = false;
        if (iOgj == null)
        {
            CommonFunction.DebugError("LoadPrefab fail : (Ogj == null)");
            return;
        }

        this._PrefabObject = GameObject.Instantiate(iOgj) as GameObject;
        // Layer 5 is Unity's built-in UI layer; every object gathered from the clone is moved to
        // it.
        GameObject[] allObject = GetGameObjectsAndSetLayer();
        SetPrefabObjectTransformProperty();
        IUIPrefab uiPrefab = this as IUIPrefab;
        // An exception from Attach, AttachPrefab or Create is logged, leaves _IsReady false and
        // skips the Show or Hide replay.
        try
        {
            if (uiPrefab != null)
            {
                uiPrefab.Attach(allObject);
                Create();
            }
            else
            {
                AttachPrefab(allObject);
                Create();
            }

            this._IsReady = true;
        }
        catch (Exception ex)
        {
            CommonFunction.DebugError(string.Format("介面建立失敗! {0}, {1}", ex.Message, ex.StackTrace));
            return;
        }

        // Replays the remembered state now that _IsReady is true; a Show made while loading
        // activates the clone and fires OnShowForm.
        if (this._Visible)
            Show();
        else
            Hide();
    }

    private GameObject[] GetGameObjectsAndSetLayer()
    {
        GameObject[] allObject = CommonUnity.GetAllGameObject(this._PrefabObject);
        foreach (GameObject obj in allObject)
        {
            if (obj)
                obj.layer = 5;
        }
        return allObject;
    }

    private void SetPrefabObjectTransformProperty()
    {
        // Setting parent keeps the world pose, so the local position, rotation and scale are reset
        // afterwards to place the clone exactly on this object.
        this._PrefabObject.transform.parent = this.gameObject.transform;
        this._PrefabObject.transform.localPosition = Vector3.zero;
        this._PrefabObject.transform.localEulerAngles = Vector3.zero;
        this._PrefabObject.transform.localScale = Vector3.one;
    }

    protected virtual void OnScreenResize() { }

    /// <summary>
    /// 取得 GameObject 身上的 Component
    /// </summary>
    protected T Component<T>(GameObject go) where T : Component
    {
        if (go)
            return go.GetComponent<T>();
        else
            return null;
    }

    /// <summary>
    /// 取得 GameObject 身上的 MonoBehaviour
    /// </summary>
    protected T MonoBehaviour<T>(GameObject go) where T : MonoBehaviour
    {
        if (go)
        {
            T mono = go.GetComponent<T>();
            // Unlike Component<T>, a missing behaviour is added rather than returned as null.
            if (mono == null) mono = go.AddComponent<T>();
            return mono;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Each step lowers every panel's alpha by 0.1 and waits 0.01 seconds; the counter starts at 1,
    /// so roughly ten steps run before the clone is deactivated.
    /// </summary>
    IEnumerator Effect_FadeOut(UIPanel[] mPanel)
    {
        float panelApha = 1;

        while (panelApha > 0)
        {
            for (int x = 0; x < mPanel.Length; x++)
                mPanel[x].alpha = mPanel[x].alpha - 0.1f;
            panelApha = panelApha - 0.1f;
            yield return new WaitForSeconds(0.01f);
        }
        _PrefabObject.SetActive(false);

    }

    /// <summary>
    /// Reactivates the clone after a fade-out; panel alpha is not changed here.
    /// </summary>
    protected void Recovery()
    {
        _PrefabObject.SetActive(true);
    }
}
