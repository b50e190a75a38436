/*
 * Holds the unlock flags and the draw result for a chamber, and shows that result on the chamber
 * UI.
 */
using UnityEngine;

/// <summary>
/// 解鎖密室
/// </summary>
public class Chamber
{
    /// <summary>
    /// 密室畫面
    /// </summary>
    public ChamberUI UI;

    /// <summary>是否接收回覆活動開始</summary>
    public bool IsReceivedOpenLive;

    /// <summary>是否開始</summary>
    public bool IsOpenLive;

    /// <summary>是否開獎</summary>
    public bool IsReceivedDrawResult;

    /// <summary>開獎結果</summary>
    public byte DrawResult;

    /// <summary>顯示開獎</summary>
    public void ShowDraw()
    {
        // This does nothing unless the UI exists, is ready and is visible. A result of 0 enters
        // the chamber, 1 shows the failure, and any other value shows nothing.
        if (!UI || !UI.IsReady || !UI.Visible)
            return;

        // 解鎖成功
        switch (this.DrawResult)
        {
            case 0:
                UI.EnterChamber();
                break;
            case 1:
                UI.EnterChamberFail();
                break;
        }
    }
}
