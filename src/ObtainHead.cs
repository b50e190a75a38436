/*
 * Decides whether finishing a stage earns a head icon, and if so shows the obtain prompt with a
 * level-up sound. Otherwise it hides the prompt and removes the shared OrderedInvoke entry. The
 * coroutine runs on the CommonUI component because this plain class cannot start one itself.
 */
using System.Collections;
using UnityEngine;
using FenvoTec;
using MathLib;
using System;

public class ObtainHead
{
    public ushort StageID;
    public bool IsSuccess;
    public R_TitleName TitleData;
    public R_HeadIcon HeadData;
    private ObtainHeadUI _ui;

    public void ShowPrompt()
    {
        if (!CheckIsObtain(out TitleData, out HeadData))
        {
            Close();
            return;
        }
        UIStation.Class<CommonUI>().StartCoroutine(WaitForShow());
    }

    private IEnumerator WaitForShow()
    {
        // On a repeat call, the prompt that is already open runs its HideExcludeMask and
        // ShowExcludeMask callbacks, when set, 0.3 seconds apart before Show.
        if (_ui)
        {
            if (_ui.HideExcludeMask != null)
            {
                _ui.HideExcludeMask();
            }
            yield return new WaitForSeconds(0.3f);
            if (_ui.ShowExcludeMask != null)
            {
                _ui.ShowExcludeMask();
            }
        }

        _ui = UIStation.Class<ObtainHeadUI>();
        _ui.Show();

        AudioClipManager.Instance.PlayAudio(eSoundItem.SE_LvUp);
    }

    private bool CheckIsObtain(out R_TitleName titleData, out R_HeadIcon headData)
    {
        titleData = null;
        headData = null;
        R_Stage stage;
        // Each test short-circuits: a stage whose PassFlag sign the player already holds returns
        // false before any R_HeadIcon lookup.
        if (IsSuccess
         && DataTable.TableData.GetData<R_Stage>(StageID, out stage)
         && stage.ActivityID > 0
         && stage.PassFlag > 0
         && stage.EduIconID > 0
         && !PlayerControl.CurrentControl.PlayerData.StaticSign.HasSign(stage.PassFlag)
         && DataTable.TableData.GetData<R_HeadIcon>(stage.EduIconID, out headData)
         )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Closing re-runs ShowPrompt. If the check now fails, Close runs; otherwise the prompt is
    /// shown again.
    /// </summary>
    public void ClosePrompt()
    {
          ShowPrompt();
    }

    public void Close()
    {
        if (_ui)
        {
            _ui.Hide();
        }
        CommonObject<OrderedInvoke>.Object.Remove();
    }
}
