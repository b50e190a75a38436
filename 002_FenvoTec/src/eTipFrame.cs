/// <summary>
/// Frames of the tip window; each name is a child of UI_Smallwindow's TipContent and the values
/// index the frames from 0 with no gaps.
/// </summary>
public enum eTipFrame
{
    ContinueGame,
    LiveChallenge,
    LiveOver_NoPlayerWin,
    LiveOver_PlayerWin,
    DarenPurchase,
    AddDiamond,
}
