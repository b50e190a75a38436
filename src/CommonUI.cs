/*
 * Holds the shared overlay pieces: a message dialog pool, the reconnect prompt, a Facebook message
 * label, the marquee and a WebBrowser component. CreateDialog reuses an idle dialog that has the
 * wanted component, or makes one and puts it in the idle list. ShowDialog moves a dialog to the
 * shown list but leaves it inactive, because Update activates only the first shown entry, so
 * dialogs appear one at a time. HideDialog and HideDailogByOwner move dialogs back to idle,
 * destroying the whole idle pool first when it already holds ten. Update also toggles the
 * reconnect prompt from heartbeat and login state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共用介面．
/// </summary>
public class CommonUI : UIController, IUIPrefab
{
	protected GameObject MessageDialogUI;        
	protected GameObject DisconnectUI;          
	protected GameObject MessageLabel01;
 	protected GameObject Label;
 	protected GameObject S01;
 	protected GameObject MaskScreen;
 	protected GameObject Marquee1;
 	protected GameObject Marquee2; 
	
    private static UIEventListener.VoidDelegate fe;
	
    /// <summary>
    /// While this is set, Update keeps it active and keeps the front shown dialog hidden.
    /// </summary>
    public static GameObject QuitDialog;

    /// <summary>
    /// 存放所有顯示中的對話盒．
    /// </summary>
    private List<GameObject> _allShowDialog = new List<GameObject>();

    /// <summary>
    /// 存放所有緩存的對話盒，最大數量由 DIALOG_IDLE_MAX_NUM 所定義．
    /// </summary>
    private List<GameObject> _allIdleDialog = new List<GameObject>(DIALOG_IDLE_MAX_NUM);

    /// <summary>
    /// 緩存的對話盒的最大數量．
    /// </summary>
    private const byte DIALOG_IDLE_MAX_NUM = 10;

    /// <summary>
    /// 斷線提醒．
    /// </summary>
    private GameObject _reconnectObject;

    /// <summary>
    /// 網頁．
    /// </summary>
    public WebBrowser Browser;

    /// <summary>
    /// 跑馬燈．
    /// </summary>
    private Marquee _marquee;

    /// <summary>
    /// Facebook 訊息．
    /// </summary>
    private GameObject _fbMessageObject;

    /// <summary>
    /// Facebook 訊息．
    /// </summary>
    private UILabel _fbMessageLabel;
	
	/// <summary>
	/// Index 8 is not read. Indices 7 and 9 are both marquee objects, but only 9 gets UI_marquee
	/// and is used in Create.
	/// </summary>
	void IUIPrefab.Attach(GameObject[] go)
	{
	    MessageDialogUI = go[1];
        MessageDialogUI.AddComponent<UI_005>();
		DisconnectUI = go[2];
        DisconnectUI.AddComponent<UI_004>();
		MessageLabel01 = go[3];
		Label = go[4];
		S01 = go[5];
		MaskScreen = go[6];
		Marquee1 = go[7];
		Marquee2 = go[9];
		Marquee2.AddComponent<UI_marquee>();
	}

    /// <summary>
    /// 取得 MessageDialogUI 物件．
    /// </summary>
    public GameObject MessageDialog
    {
        get { return MessageDialogUI; }
    }

    public GameObject ReconnectDialog
    {
        get { return DisconnectUI; }
    }

    protected override void Create()
    {
        // AutoUnload is turned off for this shared form.
        AutoUnload = false;

        // The collider on the dialog root is Screen.width by Screen.height units with zero depth.
        BoxCollider boxCollider = MessageDialogUI.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(Screen.width, Screen.height, 0);

        // Every prefab child starts inactive; the pieces used below are activated or cloned as
        // needed.
        for (int i = 0; i < PrefabObject.transform.childCount; i++)
        {
            PrefabObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        //顯示重新連線．
        ReconnectDialog.SetActive(false);
        // The button is looked up on the clone that PrefabControl exposes, not on ReconnectDialog
        // itself; clicking it calls ReconnectWithPeriod.
        _reconnectObject = ReconnectDialog.GetComponent<PrefabControl>().CloneObject;
        UIEventListener.Get(_reconnectObject.transform.Find("Button").gameObject).onClick = delegate(GameObject go)
        {
            Login.Instance.ReconnectWithPeriod();
        };

        // The template stays hidden. The copy placed under the same parent with the same local
        // transform is the one ShowFacebookMessageLabel toggles.
        MessageLabel01.SetActive(false);
        _fbMessageObject = Instantiate(MessageLabel01) as GameObject;
        _fbMessageObject.transform.parent = MessageLabel01.transform.parent;
        _fbMessageObject.transform.localPosition = MessageLabel01.transform.localPosition;
        _fbMessageObject.transform.localEulerAngles = MessageLabel01.transform.localEulerAngles;
        _fbMessageObject.transform.localScale = MessageLabel01.transform.localScale;
        _fbMessageLabel = _fbMessageObject.transform.Find("Label").GetComponent<UILabel>();

        //跑馬燈．
        Marquee2.SetActive(true);
        // Marquee is added to the clone; DoMarquee does nothing while it is missing.
        _marquee = Marquee2.GetComponent<PrefabControl>().CloneObject.AddComponent<Marquee>();

        // Reuses a WebBrowser already on this object and adds one only when none exists.
        Browser = gameObject.GetComponent<WebBrowser>();
        if (!Browser)
        {
            Browser = gameObject.AddComponent<WebBrowser>();
        }
    }

    /// <summary>
    /// 跑馬燈．
    /// </summary>
    /// <param name="message">顯示文字．</param>
    public void DoMarquee(string message)
    {
        if (_marquee)
        {
            _marquee.Run(message);
        }
    }

    /// <summary>
    /// 顯示／隱藏 Facebook 訊息．
    /// </summary>
    /// <param name="visible">是否顯示．</param>
    /// <param name="text">顯示的訊息．</param>
    /// <remarks>不能使用 UIStation.Exist<FacebookMessage>()．</remarks>
    public void ShowFacebookMessageLabel(bool visible, string text = null)
    {
        // A null text is shown as an empty label.
        if (text == null)
        {
            text = string.Empty;
        }
        _fbMessageLabel.text = text;
        _fbMessageObject.SetActive(visible);
    }

    /// <summary>
    /// 顯示訊息 1 秒後消失．
    /// </summary>
    /// <param name="text">顯示的訊息．</param>
    public void ShowPopMessage(string text)
    {
        // Overlapping calls each start their own one-second timer, and the first timer to finish
        // hides the label.
        ShowFacebookMessageLabel(true, text);
        StartCoroutine(WaitForHideLabel());
    }

    private IEnumerator WaitForHideLabel()
    {
        yield return new WaitForSeconds(1);
        ShowFacebookMessageLabel(false, null);
    }

    //跳出QUIT
    void Update()
    {
        // While QuitDialog exists, the front shown dialog is deactivated and QuitDialog is forced
        // active. Otherwise a destroyed front entry is dropped, one per frame, or an inactive live
        // one is activated.
        if (QuitDialog)
        {
            if (_allShowDialog.Count > 0)
            {
                if (_allShowDialog[0] && _allShowDialog[0].activeSelf)
                {
                    _allShowDialog[0].SetActive(false);
                }
            }

            if (!QuitDialog.activeSelf)
            {
                QuitDialog.SetActive(true);
            }
        }
        else
        {
            if (_allShowDialog.Count > 0)
            {
                if (_allShowDialog[0] == null)
                {
                    _allShowDialog.RemoveAt(0);
                }
                else if (!_allShowDialog[0].activeSelf)
                {
                    _allShowDialog[0].SetActive(true);
                }
            }
        }

        // The reconnect prompt shows only when all of these hold: the heartbeat says disconnected,
        // the player is logged in, no login form is visible, and ClientTask is in ConnectNone.
        // Every other case hides it.
        bool isShowDialog = true;
        if (PlayerControl.CurrentControl != null && PlayerControl.CurrentControl.Network != null)
        {
            Heartbeat state = PlayerControl.CurrentControl.HeartbeatState;
            if (!state.IsConnected && Login.Instance.IsLogin
                && (!UIStation.Exist<LoginUI>() || !UIStation.Class<LoginUI>().Visible)
                && ClientTask.Instance.State == ClientState.ConnectNone)
            {
                ShowReconnectObject(true);
                isShowDialog = false;
            }
            else if (UIStation.Exist<LoginUI>()
                && UIStation.Class<LoginUI>().Visible
                && UIStation.Class<LoginUI>().IsReady)
            {
                // A visible and ready login form clears the logged-in flag, so the reconnect
                // prompt cannot show behind it.
                Login.Instance.IsLogin = false;
            }
        }
        if (isShowDialog)
        {
            ShowReconnectObject(false);
        }
    }

    /// <summary>
    /// 顯示／隱藏重新連線物件．
    /// </summary>
    /// <param name="value">是否顯示．</param>
    private void ShowReconnectObject(bool value)
    {
        // SetActive is called only when the wanted state differs from the current one.
        if (ReconnectDialog && ReconnectDialog.activeSelf != value)
        {
            ReconnectDialog.SetActive(value);
        }
    }

    /// <summary>
    /// 檢查緩存集合是否有
    /// </summary>
    public T CreateDialog<T>() where T : MonoBehaviour
    {
        // Returns the first idle dialog that has a T, skipping destroyed entries; it stays in the
        // idle list until ShowDialog moves it. If none is found, AddChildren makes a new one under
        // the parent object. A non-null result is added to the idle list, and null is returned as
        // is.
        T t = null;

        for (int i = 0; i < _allIdleDialog.Count; i++)
        {
            if (_allIdleDialog[i] == null)
            {
                continue;
            }

            t = _allIdleDialog[i].GetComponent<T>();
            if (t)
            {
                break;
            }
        }

        if (!t)
        {
            t = CommonUnity.AddChildren<T>(transform.parent.gameObject);
            if (t)
            {
                _allIdleDialog.Add(t.gameObject);
            }
        }

        return t;
    }

    /// <summary>
    /// Uses the same reuse rule, but a new dialog is cloned from prefab. Either way it is parented
    /// under owner, or under this form when owner is null, and reset to zero position and rotation
    /// and unit scale.
    /// </summary>
    public T CreateDialog<T>(GameObject prefab, MonoBehaviour owner) where T : MonoBehaviour
    {
        T t = null;

        for (int i = 0; i < _allIdleDialog.Count; i++)
        {
            if (_allIdleDialog[i] == null)
            {
                continue;
            }

            t = _allIdleDialog[i].GetComponent<T>();
            if (t)
            {
                break;
            }
        }

        if (!t)
        {
            GameObject dialog = Instantiate(prefab) as GameObject;
            dialog.transform.parent = owner ? owner.transform : transform;
            dialog.transform.localPosition = Vector3.zero;
            dialog.transform.localEulerAngles = Vector3.zero;
            dialog.transform.localScale = Vector3.one;

            t = dialog.AddComponent<T>();
            // Toggled on then off, so the new dialog ends inactive until ShowDialog and Update
            // bring it up.
            dialog.SetActive(true);
            dialog.SetActive(false);
            _allIdleDialog.Add(dialog);
        }
        else
        {
            t.transform.parent = owner ? owner.transform : transform;
            t.transform.localPosition = Vector3.zero;
            t.transform.localEulerAngles = Vector3.zero;
            t.transform.localScale = Vector3.one;
        }

        return t;
    }

    /// <summary>
    /// 尋找顯示的對話盒．
    /// </summary>
    /// <typeparam name="T">對話盒的類型．</typeparam>
    /// <param name="dialogID">對話盒的 ID．</param>
    /// <returns>顯示的對話盒．</returns>
    public T FindDialogByID<T>(int dialogID) where T : MonoBehaviour
    {
        // ID 0 never matches. Only a shown entry whose T component is a MessageDialogUI with a
        // positive ID equal to dialogID is returned, and the first match wins.
        if (dialogID != 0)
        {
            GameObject obj;
            for (int i = 0; i < _allShowDialog.Count; i++)
            {
                obj = _allShowDialog[i];
                if (obj)
                {
                    T t = obj.GetComponent<T>();
                    if (t is MessageDialogUI)
                    {
                        MessageDialogUI messageDialog = t as MessageDialogUI;
                        if (messageDialog && messageDialog.ID > 0 && messageDialog.ID == dialogID)
                        {
                            return t;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 顯示訊息框．
    /// </summary>
    /// <param name="dialog">訊息框物件．</param>
    public void ShowDialog(GameObject dialog)
    {
        if (!dialog)
        {
            return;
        }

        // Deactivated here; Update activates it once it is first in the shown list. A dialog is
        // never added twice.
        dialog.SetActive(false);
        if (_allIdleDialog.Contains(dialog))
        {
            _allIdleDialog.Remove(dialog);
        }
        if (!_allShowDialog.Contains(dialog))
        {
            _allShowDialog.Add(dialog);
        }

        AudioClipManager.Instance.PlayAudio(eSoundItem.ShowDialog);
    }

    /// <summary>
    /// 隱藏訊息框．
    /// </summary>
    /// <param name="dialog">訊息框物件．</param>
    public void HideDialog(GameObject dialog)
    {
        if (!dialog)
        {
            return;
        }

        // If the idle list already holds 10, all idle dialogs are destroyed before this one is
        // added. For example, hiding an eleventh leaves the pool with one entry.
        _allShowDialog.Remove(dialog);
        dialog.SetActive(false);

        if (!_allIdleDialog.Contains(dialog))
        {
            if (_allIdleDialog.Count >= DIALOG_IDLE_MAX_NUM)
            {
                DestroyAllIdleDialog();
            }
            _allIdleDialog.Add(dialog);
        }
    }

    /// <summary>
    /// Returns every shown MessageDialogUI whose Owner is the same reference as owner to the idle
    /// pool, using the same ten-entry rule as HideDialog. A null owner does nothing.
    /// </summary>
    public void HideDailogByOwner<T>(object owner) where T : MonoBehaviour
    {
        if (owner == null)
        {
            return;
        }

        GameObject obj;
        for (int i = 0; i < _allShowDialog.Count; i++)
        {
            obj = _allShowDialog[i];
            // Destroyed entries are skipped, as FindDialogByID does.
            if (!obj)
            {
                continue;
            }
            T t = obj.GetComponent<T>();
            if (t is MessageDialogUI)
            {
                MessageDialogUI messageDialog = t as MessageDialogUI;
                if (messageDialog && messageDialog.Owner == owner)
                {
                    // i is stepped back because removing the entry at i shifts later entries down
                    // by one; ShowDialog keeps entries unique, so Remove hits index i.
                    i--;
                    _allShowDialog.Remove(obj);
                    obj.SetActive(false);

                    if (!_allIdleDialog.Contains(obj))
                    {
                        if (_allIdleDialog.Count >= DIALOG_IDLE_MAX_NUM)
                        {
                            DestroyAllIdleDialog();
                        }
                        _allIdleDialog.Add(obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 摧毀所有訊息框．
    /// </summary>
    public void DestroyAllDialog()
    {
        // Takes entries from the front until the list is empty; already destroyed entries are
        // simply dropped.
        while (_allShowDialog.Count > 0)
        {
            GameObject dialog = _allShowDialog[0];
            _allShowDialog.RemoveAt(0);
            if (!dialog)
            {
                continue;
            }
            dialog.SetActive(false);
            NGUITools.DestroyImmediate(dialog);
        }
    }

    /// <summary>
    /// 摧毀所有緩存的訊息框．
    /// </summary>
    public void DestroyAllIdleDialog()
    {
        while (_allIdleDialog.Count > 0)
        {
            GameObject dialog = _allIdleDialog[0];
            _allIdleDialog.RemoveAt(0);
            if (!dialog)
            {
                continue;
            }
            NGUITools.DestroyImmediate(dialog);
        }
        // Capacity is reset to ten after the list is emptied.
        _allIdleDialog.Capacity = DIALOG_IDLE_MAX_NUM;
    }

    protected override void OnDestroy()
    {
        // Both lists are destroyed before the base class cleanup runs.
        DestroyAllDialog();
        DestroyAllIdleDialog();
        base.OnDestroy();
    }
}
