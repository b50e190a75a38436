/*
 * Drives a live quiz screen by forwarding wait, countdown and question calls to the UI_fights2
 * script on the Menu child. ShowResult plays the win or lose sound and effect, stores the
 * remaining continues and starts a 1.5-second timer that Update advances. When the timer runs out,
 * a win shows the wait-for-next label and a loss opens the continue flow; both are skipped on
 * question 20.
 */
using UnityEngine;

public class LiveGameUI : UIController, IUIPrefab
{
    private const byte TOTAL_CONTINUE_TIMES = 5;
    private const byte TOTAL_QUESTION_NUM = 20;
    private const float EFFECT_SHOW_TIME = 1.5f;

    /// <summary>
    /// An m_Result equal to this value is treated as a correct answer, and any other value as a
    /// loss.
    /// </summary>
    private const int WIN_FLAG = 0;

    private UI_fights2 m_Script;
    private Transform m_WinEffectTrans;
    private Transform m_LoseEffectTrans;

    private bool m_IsEffectShow = false;
    private float mCountTime = 0f;
    private byte m_RemainContinueTimes;
    private LiveQuestionResult m_QuesResult;
    #region IUIPrefab 成員
    void IUIPrefab.Attach(GameObject[] go)
    {
        Menu = go[1];
        Menu.AddComponent<UI_fights2>();
    }

    protected GameObject Menu;
    #endregion

    protected override void Create()
    {
        m_Script = this.FindChild("LiveGameUI(Clone)/Menu").GetComponent<UI_fights2>();
        m_WinEffectTrans = this.FindChild("LiveGameUI(Clone)/Effect/Effect_win2_Slow");
        m_LoseEffectTrans = this.FindChild("LiveGameUI(Clone)/Effect/Effect_lose_Slow");
    }

    void Update()
    {
        if (m_IsEffectShow == true)
        {
            mCountTime += Time.deltaTime;

            // Fires once per result: the timer and flag are reset before acting, so later frames
            // do nothing until ShowResult runs again.
            if (mCountTime > EFFECT_SHOW_TIME)
            {
                mCountTime = 0;

                m_IsEffectShow = false;

                if (m_QuesResult.m_Result == WIN_FLAG)
                {
                    if (m_Script.m_RecordQuestionData.m_QuestionNum != TOTAL_QUESTION_NUM)
                        m_Script.SetWaitNextLabelActive(true);
                }
                else
                {
                    ShowContinueFrame();
                }
            }
        }
    }

    public void SetWaitZone()
    {
        m_Script.SetWaitZone();
    }

    public void CloseWaitZone()
    {
        m_Script.CloseWaitZone();
        AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_BATTLE);
    }

    public void ShowCountSecond()
    {
        m_Script.UpdateCountSecond();
    }

    public void UpdateInfo()
    {
        m_Script.UpdateWaitInfo();
    }

    public void UpdateQuestion(LiveQuestion iQuestion)
    {
        // Hides both result effects so the previous answer's effect does not stay over the new
        // question.
        m_WinEffectTrans.gameObject.SetActive(false);
        m_LoseEffectTrans.gameObject.SetActive(false);
        m_Script.UpdateQuestion(iQuestion);
    }

    public void ShowResult(LiveQuestionResult iResult)
    {
        m_QuesResult = iResult;

        if (iResult.m_Result == WIN_FLAG)
        {
            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
            m_WinEffectTrans.gameObject.SetActive(true);
        }
        else
        {
            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
            m_LoseEffectTrans.gameObject.SetActive(true);
        }

        m_IsEffectShow = true;
        // Continues left out of five; for example, m_ContinueTimes 2 leaves 3. The byte cast wraps
        // values above five, so 6 gives 255.
        m_RemainContinueTimes = (byte)(TOTAL_CONTINUE_TIMES - iResult.m_ContinueTimes);
        m_Script.ShowResult(iResult);
    }

    // 顯示連續知識 
    public void ShowContinueFrame()
    {      
        if (m_Script.m_RecordQuestionData.m_QuestionNum != TOTAL_QUESTION_NUM)
        {
            // With continues left, the tip window opens and calls SetContinueFrame; with none,
            // PlayerControl is asked with 0 to move on.
            if (m_RemainContinueTimes != 0)
                UIStation.Class<TipWindowUI>().Show(this.SetContinueFrame);
            else
            {
               //請求跳到下個派對
                PlayerControl.CurrentControl.Send_FenvoTec_ContinueEventLive(0); 
            }
        }
    }
    public void SetContinueFrame()
    {       
        // Questions left out of twenty, so question 7 leaves 13. This is passed with the remaining
        // continues to the tip window.
        byte iRemainQuestionNum = (byte)(TOTAL_QUESTION_NUM - m_Script.m_RecordQuestionData.m_QuestionNum);
        UIStation.Class<TipWindowUI>().UpdateContinueInfo(iRemainQuestionNum, m_RemainContinueTimes);
        UIStation.Class<TipWindowUI>().SetTipFrame(eTipFrame.ContinueGame);
    }
}
