/*
 * Displays a LoadingUIModel on the loading screen. SetModel stores the model, and Reflash copies
 * its message, progress, version and ask-dialog state onto the labels once the UI is ready.
 * Updates run in a coroutine from CoroutinePool that waits on IsReady and lets only one run at a
 * time. The ask button invokes the current model's AskAction.
 */
using UnityEngine;
using System.Collections;
using System;

public class FtpLoadingUI : UIController, IUIPrefab, ISyncUI
{

    #region define

    private UILabel _labVersion;
    private GameObject _GoAskButton;
    private UILabel _labAskText;

    #endregion

    #region classdefine

    private LoadingUIModel _data;


    #endregion

    protected GameObject Panel = null;
    protected GameObject Sprite_LoadingUI_add01 = null;
    protected GameObject Sprite_LoadingUI_03 = null;
    protected GameObject Label_LoadingUI_01 = null;
    protected GameObject Label_LoadngNO_02 = null;
    protected GameObject Panel_LoadingUI_01 = null;
    protected GameObject Sprite_LoadingUI_add02 = null;
    protected GameObject Label_LoadingUI_02 = null;
    protected GameObject Sprite_LoadingUI_add03 = null;
    protected GameObject MessageDialogUI = null;
    protected GameObject B01 = null;
    protected GameObject Background = null;
    protected GameObject Label = null;
    protected GameObject L01 = null;
    protected GameObject S01 = null;
    protected GameObject MaskScreen = null;


    /// <summary>
    /// Indices 1 to 16 map to prefab objects in a fixed order; index 0 is not read.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        Panel = go[1];
        Sprite_LoadingUI_add01 = go[2];
        Sprite_LoadingUI_03 = go[3];
        Label_LoadingUI_01 = go[4];
        Label_LoadngNO_02 = go[5];
        Panel_LoadingUI_01 = go[6];
        Sprite_LoadingUI_add02 = go[7];
        Label_LoadingUI_02 = go[8];
        Sprite_LoadingUI_add03 = go[9];
        MessageDialogUI = go[10];
        B01 = go[11];
        Background = go[12];
        Label = go[13];
        L01 = go[14];
        S01 = go[15];
        MaskScreen = go[16];
    }

    protected override void Create()
    {
        // The version label is hidden at creation, though SetVersion still fills in its text.
        Label_LoadngNO_02.SetActive(false);
        _labVersion = Component<UILabel>(Label_LoadngNO_02);
        SetVersion();

        _GoAskButton = MessageDialogUI.transform.Find("B01").gameObject;
        _labAskText = MessageDialogUI.transform.Find("L01").GetComponent<UILabel>();
        // Reads _data at click time, so the latest model's action is used and a null AskAction is
        // ignored.
        UIEventListener.Get(_GoAskButton).onClick = (go) =>
        {
            if (_data.AskAction != null)
            {
                _data.AskAction();
            }
        };
        SetAsk();
        // Shown on creation regardless of the model; the next Reflash applies the model's own
        // Visible.
        Visible = true;
    }



    /// <summary>
    /// Only a LoadingUIModel is accepted; anything else is ignored and the previous model stays.
    /// </summary>
    public void SetModel(object model)
    {
        if (model is LoadingUIModel)
        {
            _data = model as LoadingUIModel;
            Reflash();
        }
    }

    public void Reflash()
    {
        CoroutinePool.Instance.StartCoroutineEx(CoroutineWaitForReflash);
    }

    /// <summary>
    /// Guards against overlapping refreshes: a call made while one is waiting returns at once, and
    /// the running one still reads _data after its wait, so the latest model is shown.
    /// </summary>
    bool _isInReflashCoroutine = false;
    IEnumerator CoroutineWaitForReflash()
    {
        if (_isInReflashCoroutine)
        {
            yield break;
        }
        _isInReflashCoroutine = true;

        // Waits frame by frame until the controller reports ready, so the labels exist before they
        // are written.
        while (IsReady == false)
        {
            yield return null;
        }

        if (_data == null)
        {
            _isInReflashCoroutine = false;
            yield break;
        }

        SetMessage(_data.Message);
        SetProgressBar(_data.Progress);
        MessageVisibility(_data.ShowMessage);
        ProgressLabelVisibility(_data.ShowProgressLabel);
        SetVersion();

        SetAsk();

        _isInReflashCoroutine = false;
        // Visibility is applied last, after the guard is cleared.
        Visible = _data.Visible;
    }

    private void SetVersion()
    {
        if (_labVersion)
        {
            _labVersion.text = AppSettings.ShowVersion;
        }
    }

    private void SetAsk()
    {
        _labAskText.text = _data.AskText;
        MessageDialogUI.SetActive(_data.IsAsk);
    }

    private void ProgressLabelVisibility(bool visible)
    {
        if (Label_LoadingUI_02 != null)
            Label_LoadingUI_02.SetActive(visible);
    }

    private void SetProgressBar(float progress)
    {
        // Progress from 0 to 1 is floored to a whole percent; for example, 0.456 shows as 45%.
        if (Label_LoadingUI_02 != null)
            Label_LoadingUI_02.GetComponent<UILabel>().text = string.Format("{0}%", Mathf.FloorToInt(progress * 100));
    }

    private void SetMessage(string msg)
    {
        if (Label_LoadingUI_01 != null)
            Label_LoadingUI_01.GetComponent<UILabel>().text = msg;
    }

    private void MessageVisibility(bool visible)
    {
        if (Label_LoadingUI_01 != null)
            Label_LoadingUI_01.SetActive(visible);
    }
	

}
