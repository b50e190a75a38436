/*
 * Handles the results of mail actions for the mailbox screen. In accept-all mode, a successful
 * delete removes the current mail and asks to accept the first remaining one. The list then stays
 * locked until that reply comes back through ShowMsg. In every other case the message is shown and
 * the list is reset with DragReInit.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailBoxUI : UIController, IUIPrefab
{
    public UI_020 m_MailBoxScript;

    public uint m_NowSelectMailID;

    public List<uint> m_MailIDList;

    public bool m_IsAcceptAllMail;

    public int m_CountMail;
    protected GameObject Main;

    void IUIPrefab.Attach(GameObject[] go)
    {
        Main = go[(int)ChildUIObject.MailBoxUI.Main];
        Main.AddComponent<UI_020>();
    }

    protected override void Create()
    {
        // Looks up the UI_020 component that Attach added to the Main child, by its path under the
        // cloned prefab.
        m_MailBoxScript = this.FindChild("MailBoxUI(Clone)/Main").GetComponent<UI_020>();
        m_MailIDList = new List<uint>();
    }

    public void ShowMsg(string iStr, bool m_IsDeleteMail)
    {
        // Stays true unless another mail is requested, in which case DragReInit waits for that
        // reply.
        bool mail_Box_Lock_open = true;
        {
            if (m_IsAcceptAllMail)
            {
                if (m_IsDeleteMail)
                {
                    Debug.Log("Success");
                    PlayerControl.CurrentControl.PlayerData.DeleteMail(m_NowSelectMailID);
                    if (PlayerControl.CurrentControl.PlayerData.m_MailDataList.Count > 0)
                    {
                        m_NowSelectMailID = PlayerControl.CurrentControl.PlayerData.m_MailDataList[0].m_MailID;
                        PlayerControl.CurrentControl.Send_DragonAcceptMail(m_NowSelectMailID);
                        mail_Box_Lock_open = false;
                    }
                    else
                    {
                        // With no mail left, accept-all mode ends and the message is shown.
                        m_IsAcceptAllMail = false;
                        m_MailBoxScript.ShowErrorMsg(iStr);
                    }
                }
                else
                {
                    m_IsAcceptAllMail = false;
                    m_MailBoxScript.ShowErrorMsg(iStr);
                }
            }
            else
            {
                if (m_IsDeleteMail)
                {
                    PlayerControl.CurrentControl.PlayerData.DeleteMail(m_NowSelectMailID);
                }
                m_MailBoxScript.ShowErrorMsg(iStr);
            }
        }
        if (mail_Box_Lock_open)
        {
            m_MailBoxScript.DragReInit();
        }
    }
}
