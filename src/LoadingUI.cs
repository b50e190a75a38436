/*
 * Shows a loading overlay driven by a LoadingUIModel. SetModel stores the model and calls Reflash,
 * which starts a coroutine that waits until the controller reports IsReady. The coroutine then
 * copies visibility, message and progress text from the model onto the labels. A flag keeps only
 * one such coroutine alive. Because the coroutine reads _data only after its wait, a model set
 * while it is still waiting is the one that gets applied.
 */
using UnityEngine;

public class LoadingUI : UIController, IUIPrefab, ISyncUI
{
    private LoadingUIModel _data;
    /// <summary>
    /// Set while a refresh coroutine is pending, so extra Reflash calls end at once instead of
    /// stacking up.
    /// </summary>
    private bool _isInReflashCoroutine;

    //UGUI要素
    protected GameObject Panel_LoadingUI_01;        //主面板
    protected GameObject Label_LoadingUI_01;        //主訊息標籤
    protected GameObject Label_LoadingUI_02;        //進度標籤
    protected GameObject Sprite_LoadingUI_add02;    //文字說明底圖
    protected GameObject Sprite_LoadingUI_add01;    //進度條內底圖
    protected GameObject Sprite_LoadingUI_add03;    //進度條前景圖

    public LoadingUI()
    {
    }

    /// <summary>
    /// Each slot is read by its ChildUIObject.LoadingUI01 index, so the prefab's array order must
    /// match that enum.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        Panel_LoadingUI_01 = go[(int)ChildUIObject.LoadingUI01.Panel_LoadingUI_01];
        Label_LoadingUI_01 = go[(int)ChildUIObject.LoadingUI01.Label_LoadingUI_01];
        Label_LoadingUI_02 = go[(int)ChildUIObject.LoadingUI01.Label_LoadingUI_02];
        Sprite_LoadingUI_add02 = go[(int)ChildUIObject.LoadingUI01.Sprite_LoadingUI_add02];
        Sprite_LoadingUI_add01 = go[(int)ChildUIObject.LoadingUI01.Sprite_LoadingUI_add01];
        Sprite_LoadingUI_add03 = go[(int)ChildUIObject.LoadingUI01.Sprite_LoadingUI_add03];
    }

    protected override void Create()
    {
        AutoUnload = false;
        AutoZOrder = false;
    }

    public void SetModel(object model)
    {
        // Any other model type is ignored and leaves the current display unchanged.
        if (model is LoadingUIModel) {
            _data = model as LoadingUIModel;
            Reflash();
        }
    }

    public void Reflash()
    {
        CoroutinePool.Instance.StartCoroutineEx(CoroutineWaitForReflash);
    }

    private System.Collections.IEnumerator CoroutineWaitForReflash()
    {
        if (_isInReflashCoroutine) yield break;
        _isInReflashCoroutine = true;
        while (IsReady == false) {
            yield return null;
        }
        // With no model set, the flag is still cleared so that a later Reflash can run again.
        if (_data == null) {
            _isInReflashCoroutine = false;
            yield break;
        }

        Visible = _data.Visible;
        //基本
        SetMessage(_data.Message);

        //進度條
        SetProgressBar(_data.Progress);

        MessageVisibility(_data.ShowMessage);
        ProgressLabelVisibility(_data.ShowProgressLabel);

        _isInReflashCoroutine = false;
    }

    private void ProgressLabelVisibility(bool visible)
    {
        if (Label_LoadingUI_02 != null) {
            Label_LoadingUI_02.SetActive(visible);
        }
    }
    /// <summary>
    /// The fraction is scaled and floored before display: 0.456 becomes 45.6, then 45, shown as
    /// 45%, and a value of 1 shows 100%.
    /// </summary>
    private void SetProgressBar(float progress)
    {
        if (Label_LoadingUI_02 != null) {
            Label_LoadingUI_02.GetComponent<UILabel>().text = string.Format("{0}%", Mathf.FloorToInt(progress * 100f));
        }
    }

    private void SetMessage(string msg)
    {
        if (Label_LoadingUI_01 != null) {
            Label_LoadingUI_01.GetComponent<UILabel>().text = msg;
        }
    }

    private void MessageVisibility(bool visible)
    {
        if (Label_LoadingUI_01 != null) {
            Label_LoadingUI_01.SetActive(visible);
        }
    }
}
