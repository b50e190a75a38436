/*
 * Shows the stage-clear window when a stage flag change matches the current stage's clear
 * condition. ShowPrompt filters the flag, then queues Open on the shared OrderedInvoke so it runs
 * in turn with other queued popups. Close hides the window and calls Remove to release that queue.
 */
using Cross;

public class StageClear
{
    private StageClearUI _ui = null;

    /// <summary>
    /// 顯示訊息
    /// </summary>
    /// <param name="signID">階段旗標的條件編號</param>
    /// <param name="signValue">要求值</param>
    public void ShowPrompt(ushort signID, ushort signValue)
    {
        Stage stg = CommonObject<Stage>.Object;
        if (stg.StageData == null)
        {
            return;
        }
        // 判斷是不是需要出現本窗框
        // 1.階段旗標的條件編號相同
        if (stg.StageData.CheckSign != signID)
        {
            return;
        }
        // 2.要求值相同
        if (stg.StageData.CheckNum != signValue)
        {
            return;
        }

        // Open is not called directly; it waits its turn in the OrderedInvoke queue.
        CommonObject<OrderedInvoke>.Object.Add(Open);
    }

    private void Open()
    {
        _ui = UIStation.Class<StageClearUI>();
        _ui.Show();


        AudioClipManager.Instance.PlayAudio(eSoundItem.SE_Clear);
    }

    public void Close()
    {
        if (null != _ui)
        {
            _ui.Hide();
        }

        // Runs even when _ui is null, so Close must pair with an earlier queued Open.
        CommonObject<OrderedInvoke>.Object.Remove();
    }
}
