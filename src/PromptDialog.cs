/*
 * Shows message dialogs through one lazily created shared instance. The plain and owner overloads
 * all funnel into the five-argument ShowMessage. It either appends text to an open dialog found by
 * a nonzero ID or builds a new dialog from the CommonUI message prefab, then sets its labels and
 * shows it. The ask and quit variants always build fresh dialogs with a callback, and the quit
 * dialog's GameObject is kept on CommonUI.QuitDialog so that repeat requests reuse it. Hiding goes
 * by owner through DialogDialog.HideByOwner.
 */
using UnityEngine;

public class PromptDialog
{
    private static PromptDialog _instance = null;
    public static PromptDialog Instance {
        get {
            if (_instance == null) {
                // Created on first access; every later call returns this same object.
                _instance = new PromptDialog();
            }
            return _instance;
        }
    }

    static GameObject _quitDialog;

    #region Messge
    /// <param name="content">內容</param>
    public void ShowMessage(string content, int dialogID = 0) {
        ShowMessage(content, null, null, dialogID);
    }

    /// <param name="content">內容</param>
    public void ShowMessage(string content, string title, int dialogID = 0) {
        ShowMessage(content, title, null, dialogID);
    }

    public void ShowMessage(string content, string[] actions, int dialogID = 0) {
        ShowMessage(content, null, actions, dialogID);
    }

    /// <param name="content">內容</param>
    /// <param name="dialogID">每個提示窗需要獨立一個 Dialog ID</param>
    public void ShowMessage(string content, string title, string[] actions, int dialogID = 0) {
        ShowMessage(null, content, title, actions, dialogID);
    }

    #region (MonoBehaviour owner, ...)
    public void ShowMessage(MonoBehaviour owner, string content, int dialogID = 0) {
        ShowMessage(owner, content, null, null, dialogID);
    }

    public void ShowMessage(MonoBehaviour owner, string content, string title, int dialogID = 0) {
        ShowMessage(owner, content, title, null, dialogID);
    }

    public void ShowMessage(MonoBehaviour owner, string content, string[] actions, int dialogID = 0) {
        ShowMessage(owner, content, null, actions, dialogID);
    }

    /// <summary>
    /// 在一個 戰鬥計算時，
    /// 如果有許多 提示顯示在畫面上時，
    /// 很容易卡住遊戲畫面。
    /// 所以同個時間軸的提示都會抓住同一個 ID。
    /// 
    /// 例：
    /// 展示角色獲得經驗時，可以用 MonoBehaviour.GetInstanceID() 偷吃步。
    /// </summary>
    /// <param name="owner">找尋一個既有的提示視窗</param>
    public void ShowMessage(MonoBehaviour owner, string content, string title, string[] actions, int dialogID = 0) {
        // A null action list falls back to one default confirm label, so a dialog always has at
        // least one button.
        if (actions == null) {
            actions = new string[] { "確定" };
        }

        MessageDialogUI messageDialog = null;

        // 1. find dialog by id exist.
        if (dialogID != 0) {
            // ID 0 never merges, so each call with the default ID opens its own dialog. A nonzero
            // ID lets messages from one timeline share a single window.
            messageDialog = DialogDialog.FindDialogByID<MessageDialogUI>(dialogID);

            if (messageDialog != null) {
                // Only the text grows; the existing title and owner stay. For example, "A" and
                // then "B" with the same ID shows "A、B".
                messageDialog.Content += string.Format("、{0}", content);
            }
        }

        // 2. create a new dialog. when search not exist.
        if (messageDialog == null) {
            GameObject dialogObj = UIStation.Class<CommonUI>().MessageDialog;
            messageDialog = DialogDialog.Create<MessageDialogUI>(dialogObj, owner);

            messageDialog.Title = title;
            messageDialog.Content = content;
            // With no owner the dialog belongs to CommonUI, which is the owner HideMessageAsk()
            // uses when called without an argument.
            messageDialog.Owner = owner ? owner : UIStation.Class<CommonUI>();
            messageDialog.ID = dialogID;
        }

        // Update By previous 
        messageDialog.ActionLabel = actions;
        // Labels are replaced and Show is called again even when the dialog was reused, so the
        // last caller's labels win.
        DialogDialog.Show(messageDialog);
    }


    public void ShowMessageAsk(string content) {
        ShowMessageAsk(null, content, null);
    }

    public void ShowMessageAsk(string content, System.Action<int> action) {
        ShowMessageAsk(null, content, action);
    }

    public void ShowMessageAsk(MonoBehaviour owner, string content, System.Action<int> action) {
        if (owner == null) {
            // Substitutes CommonUI for a missing owner so the dialog can later be hidden by
            // HideMessageAsk() with no argument.
            owner = UIStation.Class<CommonUI>();
        }

        MessageDialogUI messageDialog = null;

        {
            GameObject dialogObj = UIStation.Class<CommonUI>().MessageDialog;
            messageDialog = DialogDialog.Create<MessageDialogUI>(dialogObj, owner);

            messageDialog.Title = null;
            messageDialog.Content = content;
            messageDialog.Owner = owner ? owner : UIStation.Class<CommonUI>();
            messageDialog.ID = 0;
            // A no-op default keeps Action non-null when the caller passes no callback.
            messageDialog.Action = action == null ? CallbackDefaultMessageAction : action;
            messageDialog.ActionLabel = new string[] { "確定" };
        }

        DialogDialog.Show(messageDialog);
    }

    public void ShowMessageAskQuitApp(System.Action<int> action) {
        // Unity's equality check treats a destroyed object as false, so after
        // HideMessageAskQuitApp a new quit dialog is built. While the object still exists, it is
        // only reactivated, which prevents a second copy.
        if (CommonUI.QuitDialog) {
            if(!CommonUI.QuitDialog.activeSelf) {
                CommonUI.QuitDialog.SetActive(true);
            }
            return;
        }

        MonoBehaviour owner = UIStation.Class<CommonUI>();

        MessageDialogUI messageDialog = null;
        {
            GameObject dialogObj = UIStation.Class<CommonUI>().MessageDialog;
            messageDialog = DialogDialog.Create<MessageDialogUI>(dialogObj, owner);

            messageDialog.Title = null;
            messageDialog.Content = "是否離開遊戲？";
            messageDialog.Owner = owner;
            messageDialog.ID = 0;
            messageDialog.Action = action == null ? CallbackDefaultMessageAction : action;
            messageDialog.ActionLabel = new string[] { "確定", "取消" };

            // Storing the GameObject is what lets the early return above find this dialog on the
            // next call.
            CommonUI.QuitDialog = messageDialog.gameObject;
        }

        DialogDialog.Show(messageDialog);
    }

    public void HideMessageAskQuitApp() {
        GameObject.Destroy(CommonUI.QuitDialog);
    }

    /// <summary>
    /// 找到填入 owner 的視窗並消除。
    /// </summary>
    /// <param name="owner">Owner.</param>
    public void HideMessageAsk(object owner = null) {
        // Null maps to CommonUI, matching the fallback owner set when a dialog is shown without
        // one.
        if (owner == null) {
            HideMessage(UIStation.Class<CommonUI>());
        } else {
            HideMessage(owner);
        }
    }
    #endregion
    #endregion

    void CallbackDefaultMessageAction(int action) {
    }

    #region Hide Or Destroy
    public void HideMessage(object owner) {
        // Hides every MessageDialogUI whose owner matches, whatever its dialog ID.
        DialogDialog.HideByOwner<MessageDialogUI>(owner);
    }
    #endregion
}
