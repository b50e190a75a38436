/*
 * Hosts several tip frames inside one window and shows one at a time. Create builds one frame per
 * eTipFrame name, finds each frame's labels and buttons, and attaches the purchase and add-diamond
 * sub-views. SetTipContent closes every frame, then prepares the one asked for. The continue frame
 * runs a countdown in Update once UpdateContinueInfo starts it, and its answer goes either to the
 * one-shot OnContinueResult callback or to the server through PlayerControl.
 */
using UnityEngine;
using System;

public class UI_Smallwindow : UIControl
{
    
	/// <summary>
	/// Seconds the player gets to decide on continuing; at zero the countdown counts as a cancel.
	/// </summary>
	private const float     WAIT_CONTINUE_TIME = 5.5f;
    
    /// <summary>
    /// Indexed by the integer value of eTipFrame, so each enum value must equal its position in the
    /// enum.
    /// </summary>
    private GameObject[]    m_FrameObj;

    private UI_DarenPurchase _darenPurchaseView;
    private UI_AddDiamond _addDiamondView;

//#################################################
//##      Live Challenge
    private UILabel         m_JoinLiveDiamondFeeLabel;
    
    /// <summary>
    /// Write-only; it sets the label showing the diamond cost of joining the live challenge.
    /// </summary>
    public int m_JoinLiveDiamondFee { set { m_JoinLiveDiamondFeeLabel.text = value.ToString(); } }
//##      
//#################################################

//#################################################
//##      Continue Challenge
    private UILabel _ContinueQuestionNumLabel;
    private UILabel _ContinueTimesNumLabel;

    private UILabel _continueDiamondFee;

    private UILabel _CountTimeLabel;

    private bool    m_IsCount;
    private float   m_CountTime;

    public string m_ContinueQuestionNumStr { set { _ContinueQuestionNumLabel.text = string.Format("活動剩餘題數：[ffd800]{0}[-]", value); } }  
    public string m_ContinueTimesNumStr { set { _ContinueTimesNumLabel.text = string.Format("接關可用次數：[ffd800]{0}[ffffff]，最後一題無法接關。", value); } }
    /// <summary>
    /// Besides the number, this moves the sibling L03 to just right of the label: with the label at
    /// x 10, width 40 and spacingX 2, L03 lands at x 52. The position uses the label's width as it
    /// stands after the new text is set.
    /// </summary>
    public int ContinueDiamondFee
    {
        set
        {
            _continueDiamondFee.text = value.ToString();

            Transform fromSymbol;
            UIControl.GetObject(_continueDiamondFee.transform.parent, "L03", out fromSymbol);
            var pos = fromSymbol.transform.localPosition;
            pos.x = _continueDiamondFee.transform.localPosition.x + _continueDiamondFee.width + _continueDiamondFee.spacingX;
            fromSymbol.transform.localPosition = pos;
        }
        
    }

    public string m_CountTimeStr { set { _CountTimeLabel.text = value; } }
//##      
//#################################################


    bool mIsWaitForAction;
    /// <summary>
    /// One-shot handler for the continue answer; after a click it is called once with true or false
    /// and then cleared, and while null the answer goes to the server instead.
    /// </summary>
    public Action<bool> OnContinueResult;

    protected override void Create()
    {
        

        GameObject rootObj = this.FindChild("UI_Smallwindow(Clone)").gameObject;
        // The enum's name count sets both the array size and the loop, and each name must match a
        // child under TipContent.
        m_FrameObj = new GameObject[Enum.GetNames(typeof(eTipFrame)).Length];
        for (int i = 0; i < Enum.GetNames(typeof(eTipFrame)).Length; i++)
        {
            string name = ((eTipFrame)i).ToString();
            m_FrameObj[i] = rootObj.FindChild("TipContent/" + name).gameObject;
        }

//#################################################
//##      Live Challenge
        m_JoinLiveDiamondFeeLabel = m_FrameObj[(int)eTipFrame.LiveChallenge].FindChild("Diamond_Pic/Diamond_Num").GetComponent<UILabel>();
        UIEventListener.Get( m_FrameObj[(int)eTipFrame.LiveChallenge].FindChild("B02").gameObject).onClick = OnJoinLiveCancelClick;
        UIEventListener.Get( m_FrameObj[(int)eTipFrame.LiveChallenge].FindChild("B01").gameObject).onClick = OnJoinLiveConfirmClick;
//##      
//#################################################

//#################################################
//##      Continue Challenge
        mIsWaitForAction = false;

        m_IsCount = false;
        // The countdown starts stopped and is armed only by UpdateContinueInfo.
        m_CountTime = WAIT_CONTINUE_TIME;

        _CountTimeLabel                   = m_FrameObj[(int)eTipFrame.ContinueGame].FindChild("CountDown_Label").GetComponent<UILabel>();

        UIEventListener.Get( m_FrameObj[(int)eTipFrame.ContinueGame].FindChild("B02").gameObject).onClick         = OnContinueCancelClick;
        UIEventListener.Get( m_FrameObj[(int)eTipFrame.ContinueGame].FindChild("B01").gameObject).onClick         = OnContinueConfirmClick;

        _ContinueQuestionNumLabel = m_FrameObj[(int)eTipFrame.ContinueGame].FindChild("RemainQuestion_Label").GetComponent<UILabel>();
        _ContinueTimesNumLabel    = m_FrameObj[(int)eTipFrame.ContinueGame].FindChild("RemainTimes_Label").GetComponent<UILabel>();

        UIControl.GetObject(m_FrameObj[(int)eTipFrame.ContinueGame], "L02/Diamond_Num", out _continueDiamondFee);
//##      
//#################################################

        _darenPurchaseView = m_FrameObj[(int)eTipFrame.DarenPurchase].AddComponent<UI_DarenPurchase>();
        _addDiamondView = m_FrameObj[(int)eTipFrame.AddDiamond].AddComponent<UI_AddDiamond>();
    }

    void Update()
    {
        // The label shows the time cut to whole seconds, so from 5.5 it first reads 5, and it
        // reads 0 for the last second before the cancel fires.
        if (m_IsCount)
        {
            m_CountTime = m_CountTime - Time.deltaTime;

            m_CountTimeStr = ((int)m_CountTime).ToString();

            if (m_CountTime <= 0)
            {
                m_IsCount = false;
                m_CountTime = WAIT_CONTINUE_TIME;

                // A timeout goes through the same path as pressing cancel, including the callback
                // or server message.
                OnContinueCancelClick(null);
            }
        }

    }

    public void SetTipContent(eTipFrame iType)
    {
        Debug.Log(iType.ToString());
        // Every frame is turned off first, so only the requested frame is visible afterwards.
        CloseAllFrame();
        switch (iType)
        {
            #region 接關
            case eTipFrame.ContinueGame:
                SetContinueFrame();
                break;
            #endregion
//#################################################
            case eTipFrame.LiveChallenge:
                SetLiveChallenge();
                break;
            // These two frame types only get the close-all step; no frame is turned back on for
            // them.
            case eTipFrame.LiveOver_NoPlayerWin:
                break;
            case eTipFrame.LiveOver_PlayerWin:
                break;
//#################################################
            case eTipFrame.DarenPurchase:
                _darenPurchaseView.UpdateView();
                break;

            case eTipFrame.AddDiamond:
                _addDiamondView.UpdateView();
                break;
        }
    }

    private void CloseAllFrame()
    {
        for (int i = 0; i < m_FrameObj.Length; i++)
        {
            m_FrameObj[i].SetActive(false);
        }
    }

//#################################################
//##      Live Challenge
    private void SetLiveChallenge()
    {
        m_FrameObj[(int)eTipFrame.LiveChallenge].SetActive(true);
        // The join fee shown is always 1 here.
        m_JoinLiveDiamondFee = 1;
    }

    public void OnJoinLiveCancelClick ( GameObject iObj )
    {
		UIStation.Class<TipWindowUI>().Hide();
    }

    public void OnJoinLiveConfirmClick ( GameObject iObj )
    {        
		// Confirming only sends the join request; the window stays open here.
		PlayerControl.CurrentControl.Send_FenvoTec_JoinEventLive();
    }

//##      
//#################################################

    public void SetContinueFrame()
    {
        m_FrameObj[(int)eTipFrame.ContinueGame].SetActive(true);
    }

    public void UpdateContinueInfo(byte iQuestionNum, byte iContinueTimes)
    {
        // The fee is set to 1 each time, which also repositions L03 through the property setter.
        ContinueDiamondFee = 1;
        m_ContinueQuestionNumStr = iQuestionNum.ToString();
        m_ContinueTimesNumStr = iContinueTimes.ToString();

        // Starts the Update countdown from the current m_CountTime.
        m_IsCount = true;

    }

    /// <summary>
    /// Once either continue button has acted, mIsWaitForAction stays true in this class, so later
    /// clicks and timeouts return here without doing anything.
    /// </summary>
    public void OnContinueCancelClick(GameObject iObj)
    {
        if (mIsWaitForAction == true)
        {
            return;
        }

        if( OnContinueResult != null )
        {
            OnContinueResult(false);
            OnContinueResult = null;
        }
        else
        {
            // Without a callback the refusal is sent as 0; the confirm path sends 1.
            PlayerControl.CurrentControl.Send_FenvoTec_ContinueEventLive(0);
        }

        UIStation.Class<TipWindowUI>().Hide();
        mIsWaitForAction = true;
    }

    public void OnContinueConfirmClick(GameObject iObj)
    {
        if (mIsWaitForAction == true)
        {
            return;
        }

        if( OnContinueResult != null )
        {
            OnContinueResult(true);
            OnContinueResult = null;
        }
        else
        {
            PlayerControl.CurrentControl.Send_FenvoTec_ContinueEventLive(1);
        }

        // Unlike cancel, confirm leaves the window open.
        mIsWaitForAction = true;
    }


}
