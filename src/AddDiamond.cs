/// <summary>
/// Checks whether the current player has at least NeedDiamond diamonds. When short, ShowPrompt
/// shows a move-style message and returns true; otherwise it returns false. HidePrompt hides the
/// tip window.
/// </summary>
public class AddDiamond
{
    public int NeedDiamond;

    public bool ShowPrompt()
    {
        if (PlayerControl.CurrentControl.PlayerData.Diamond >= NeedDiamond)
        {
            return false;
        }
        else
        {
            UIStation.Class<MessageUI>().MessageShow(CStr.HDSTR_0013, eMessageUIType.Move);
            return true;
        }
    }

    public void HidePrompt()
    {
        UIStation.Class<TipWindowUI>().Hide();
    }

    private void ShowAction()
    {
        var TipWindow = UIStation.Class<TipWindowUI>();
        TipWindow.SetTipFrame(eTipFrame.AddDiamond);
    }
}
