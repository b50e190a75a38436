/*
 * Runs a live quiz screen that switches between a waiting zone and a game zone under the
 * PrefabControl clone. Create looks up the labels and four answer buttons and fills in the wait
 * info. UpdateQuestion shows a question and starts a 3 second lockout, after which Update calls
 * StartAnswerCount to open input and run a 10.5 second countdown shown in whole seconds. A click
 * maps the button name to 1–4, sends it through PlayerControl and blocks further clicks;
 * ShowResult then hides every button except the enlarged right answer.
 */
using UnityEngine;

// 活動智慧龍用UI_fights.
public class UI_fights2 : UIControl
{
    private const int MAX_ANSWER_NUM = 4;        // 該遊戲有幾個答案可以選.
    /// <summary>
    /// Compared in Update against a float accumulator, so the lockout ends on the first frame at or
    /// past 3 seconds.
    /// </summary>
    private const int SHOW_QUESTION_TIME = 3;   // 進入每題時，題目會先顯示3秒這段期間不能作答.
    /// <summary>
    /// The label shows the value truncated to int: 10.5 to 10.0 shows 10, and the final stretch
    /// from 1.0 down shows 0.
    /// </summary>
    private const float WAIT_FOR_ANS_TIME = 10.5f;       // 開始作答後會有倒數計時.
    private const float SHOW_ANSWER_SIZE = 1.2f;         // 當答案結果顯示時, 正確答案要放大一點顯示.


    #region 介面參考
    private Transform m_WaitZoneTrans;          // 等待區域的物件(唯讀)
    private Transform m_GameZoneTrans;          // 遊戲區域的物件(唯讀)
    //*** 公用區域 ***
    private UILabel _BonusLabel;           // 獎金數字Label
    private UILabel _PeopleLabel;          // 目前人數Label
    //*** 等待區域 ***
    private UILabel _LiveGameTypeLabel;       // 直播遊戲模式
    private UILabel _WaitCountTimeLabel;      // 剩於等待時間
    private UILabel _CountThirtyLabel;        //  剩下30秒時
    //*** 遊戲區域 ***
    // 題目區域
    private UILabel _QuestionTitleLabel;      // 題目標題文字
    private UILabel _QuestionNumLabel;        // 題目編號文字
    private UILabel _QuestionContentLabel;    // 題目名稱文字
    // 答案區域
    private UIButton m_BtnAnswerA;
    private UIButton m_BtnAnswerB;
    private UIButton m_BtnAnswerC;
    private UIButton m_BtnAnswerD;
    private UILabel _AnswerALabel;        // A按鈕文字
    private UILabel _AnswerBLabel;        // B按鈕文字
    private UILabel _AnswerCLabel;        // C按鈕文字
    private UILabel _AnswerDLabel;        // D按鈕文字
    private UILabel _GameCountTimeLabel;      // 顯示剩餘時間文字
    /// <summary>
    /// A–D button objects in order, so slot index = answer value − 1, as ShowResult relies on.
    /// </summary>
    private GameObject[] m_AnswerBtnObjAy;
    // 出題廠商區域
    private UILabel m_CompanyLabel;
    private UISprite m_CompanySprite;
    private UISprite m_TitleColor;
    #endregion

    #region 資料參考
    public LiveQuestion m_RecordQuestionData;    // 記錄進入遊戲時該題的相關資料(內容、答案、時間)
    #endregion

    private Transform m_AnswerTrans;
    private Transform m_WaitNextTrans;
    /// <summary>
    /// Scale tween on the Answer container, restarted for every question.
    /// </summary>
    private TweenScale m_AnswerTweenS;
    #region 檢查用旗標
    private bool m_IsCanPressBtn;            // 是否可按答案按鈕
    #endregion

    #region 繪出時間倒數用
    private bool m_IsShowQuestion;           // 是否顯示問題中(不可回答問題)
    private float m_CountShowQuestionTime;   // 剛顯示問題時間會有一段時間不能作答
    private bool m_IsWaitForAns;             // 是否在等待答案
    private float m_CountWaitForAnsTime;     // 等待回答時會有一個倒數時間
    public eLiveGameType m_LiveGameType;
    #endregion

    #region 屬性
    /// <summary>
    /// The properties below are write-only; each setter pushes its value straight into its label.
    /// </summary>
    private uint m_BonusLabelNum
    {
        set { _BonusLabel.text = value.ToString(); }
    }
    private uint m_PeopleLabelNum
    {
        set { _PeopleLabel.text = "目前參加人數:" + value.ToString(); }
    }
    private string m_LiveGameTypeStr
    {
        set { _LiveGameTypeLabel.text = value; }
    }
    private byte m_WaitCountTimeStr
    {
        set { _WaitCountTimeLabel.text = value.ToString(); }
    }
    private string m_CountThirtyStr
    {
        set
        {
            // The first value shown also reveals the 30-second label; nothing in this class hides
            // it again.
            if (!_CountThirtyLabel.gameObject.activeSelf)
            { _CountThirtyLabel.gameObject.SetActive(true); }
            _CountThirtyLabel.text = value;
        }
    }
    public string m_QuestionTitleStr
    {
        set { _QuestionTitleLabel.text = value; }
    }
    public string m_QuestionNumStr
    {
        set { _QuestionNumLabel.text = value; }
    }
    public string m_QuestionContentStr
    {
        set { _QuestionContentLabel.text = value; }
    }
    public string m_AnswerAStr
    {
        set { _AnswerALabel.text = value; }
    }
    public string m_AnswerBStr
    {
        set { _AnswerBLabel.text = value; }
    }
    public string m_AnswerCStr
    {
        set { _AnswerCLabel.text = value; }
    }
    public string m_AnswerDStr
    {
        set { _AnswerDLabel.text = value; }
    }
    public string m_GameCountTimeStr
    {
        set { _GameCountTimeLabel.text = value; }
    }
    public bool m_GameCountTimeObjActive
    {
        set { _GameCountTimeLabel.gameObject.SetActive(value); }
    }
    #endregion

    protected override void Create()
    {
        m_LiveGameType = eLiveGameType.Normal;
        m_IsShowQuestion = false;         // 此時不顯示問題
        m_CountShowQuestionTime = 0.0f;
        m_IsWaitForAns = false;           // 此時不等待回答
        // Preloaded so the label shown by UpdateQuestion reads 10 before counting starts.
        m_CountWaitForAnsTime = WAIT_FOR_ANS_TIME;
        m_IsCanPressBtn = false;
        m_AnswerBtnObjAy = new GameObject[MAX_ANSWER_NUM];

        // 取得GameUIControl的CloneObject 之子物件
        Transform tCloneTrans = GetComponent<PrefabControl>().CloneObject.transform;
        m_WaitZoneTrans = tCloneTrans.FindChild("Waiting");
        m_GameZoneTrans = tCloneTrans.FindChild("Game");
        // *** 公用區域區塊 ***
        _BonusLabel = tCloneTrans.FindChild("Common/Label_BonusNum").GetComponent<UILabel>();
        _PeopleLabel = tCloneTrans.FindChild("Common/Label_PeopleNum").GetComponent<UILabel>();
        // *** 等待區域區塊 ***
        _WaitCountTimeLabel = m_WaitZoneTrans.FindChild("Label_CountTime").GetComponent<UILabel>();
        _CountThirtyLabel = m_WaitZoneTrans.FindChild("Label_CountThirty").GetComponent<UILabel>();
        //規則說明按鈕
        _LiveGameTypeLabel = m_WaitZoneTrans.FindChild("Btn_Rule/L01").GetComponent<UILabel>();
        UIEventListener.Get(m_WaitZoneTrans.FindChild("Btn_Rule").gameObject).onClick = OnRuleBtnClick;
        // *** 遊戲區域區塊 ***
        m_AnswerTrans = m_GameZoneTrans.FindChild("Answer");
        m_WaitNextTrans = m_GameZoneTrans.FindChild("Label_WaitNext");
        m_AnswerTweenS = m_AnswerTrans.GetComponent<TweenScale>();
        _QuestionTitleLabel = m_GameZoneTrans.FindChild("QuestionTitle/Label_QuestionTitle").GetComponent<UILabel>();
        _QuestionNumLabel = m_GameZoneTrans.FindChild("Label_QuestionNum").GetComponent<UILabel>();
        _QuestionContentLabel = m_GameZoneTrans.FindChild("Label_Question").GetComponent<UILabel>();
        _GameCountTimeLabel = m_GameZoneTrans.FindChild("CountTime").GetComponent<UILabel>();

        m_CompanyLabel = m_GameZoneTrans.FindChild("Label_Sponsor").GetComponent<UILabel>();
        m_CompanySprite = m_GameZoneTrans.FindChild("Sprite_Sponsor").GetComponent<UISprite>();
        m_TitleColor = m_GameZoneTrans.FindChild("QuestionTitle/Sprite_TitleBGColor/Sprite_TitleColor").GetComponent<UISprite>();

        m_BtnAnswerA = m_GameZoneTrans.FindChild("Answer/Btn_AnswerA").GetComponent<UIButton>();
        // For each button: label L01, click handler, and a slot in m_AnswerBtnObjAy in A–D order,
        // which ResetAnswerBtn and ShowResult depend on.
        _AnswerALabel = Extension.FindChild(m_BtnAnswerA, "L01").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnAnswerA.gameObject).onClick = OnBtnAnswerClick;
        m_AnswerBtnObjAy[0] = m_BtnAnswerA.gameObject;

        m_BtnAnswerB = m_GameZoneTrans.FindChild("Answer/Btn_AnswerB").GetComponent<UIButton>();
        _AnswerBLabel = Extension.FindChild(m_BtnAnswerB, "L01").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnAnswerB.gameObject).onClick = OnBtnAnswerClick;
        m_AnswerBtnObjAy[1] = m_BtnAnswerB.gameObject;

        m_BtnAnswerC = m_GameZoneTrans.FindChild("Answer/Btn_AnswerC").GetComponent<UIButton>();
        _AnswerCLabel = Extension.FindChild(m_BtnAnswerC, "L01").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnAnswerC.gameObject).onClick = OnBtnAnswerClick;
        m_AnswerBtnObjAy[2] = m_BtnAnswerC.gameObject;

        m_BtnAnswerD = m_GameZoneTrans.FindChild("Answer/Btn_AnswerD").GetComponent<UIButton>();
        _AnswerDLabel = Extension.FindChild(m_BtnAnswerD, "L01").GetComponent<UILabel>();
        UIEventListener.Get(m_BtnAnswerD.gameObject).onClick = OnBtnAnswerClick;
        m_AnswerBtnObjAy[3] = m_BtnAnswerD.gameObject;

        // Fills the waiting-zone labels straight away rather than waiting for SetWaitZone.
        UpdateWaitInfo();
        UpdateRuleLabel();
    } 
    private void Update()
    {
        // Two timed phases: the question lockout, then the answer countdown, which starts in the
        // same frame the lockout ends.
        if (m_IsShowQuestion)
        {
            m_CountShowQuestionTime += Time.deltaTime;
            if (m_CountShowQuestionTime >= SHOW_QUESTION_TIME)
            {
                m_IsShowQuestion = false;
                m_CountShowQuestionTime = 0.0f;
                StartAnswerCount();
            }
        }
        if (m_IsWaitForAns)
        {
            m_CountWaitForAnsTime -= Time.deltaTime;
            m_GameCountTimeStr = ((int)m_CountWaitForAnsTime).ToString();
            if (m_CountWaitForAnsTime <= 0)
            {
                // On timeout, input closes and the countdown resets to 10.5 for the next question;
                // the label keeps its last value of 0.
                m_IsCanPressBtn = false;
                m_IsWaitForAns = false;
                m_CountWaitForAnsTime = WAIT_FOR_ANS_TIME;
            }
        }
    }

    #region 等待區域方法
    // 轉換並設定目前為等待區域
    public void SetWaitZone()
    {
        m_GameZoneTrans.gameObject.SetActive(false);
        m_WaitZoneTrans.gameObject.SetActive(true);
        UpdateWaitInfo();                // 設定等待區域的介面物件資訊
        UpdateRuleLabel();
    }
    // 目前為等待區域要顯示的資訊
    public void UpdateWaitInfo()
    {
        // Each refresh reads the current values from PlayerControl.CurrentControl, so repeated
        // calls pick up new figures.
        m_BonusLabelNum = PlayerControl.CurrentControl.m_EventLiveBonus;
        m_PeopleLabelNum = PlayerControl.CurrentControl.m_EventLivePeople;
        m_WaitCountTimeStr = PlayerControl.CurrentControl.m_EventLiveOpenTime;
    }
    void UpdateRuleLabel()
    {
        // Any game type other than Normal shows the second label.
        if (m_LiveGameType == eLiveGameType.Normal)
        {
            m_LiveGameTypeStr = "正常模式";
        }
        else
        {
            m_LiveGameTypeStr = "多數決模式";
        }
    }
    // 更新還有幾秒開始
    public void UpdateCountSecond()
    {
        m_CountThirtyStr = PlayerControl.CurrentControl.m_EventLiveOpenSecond.ToString();
    }
    public void OnRuleBtnClick(GameObject iObj)
    {
        // Passes ShowLiveRule to Show as a callback; that callback sets the rule type to Live.
        UIStation.Class<EventRuleUI>().Show(ShowLiveRule);
    }
    public void ShowLiveRule()
    {
        UIStation.Class<EventRuleUI>().SetRuleType(eEventRuleType.Live);
    }
    public void CloseWaitZone()
    {
        m_WaitZoneTrans.gameObject.SetActive(false);
    }
    #endregion

    #region 遊戲區域方法
    public void SetWaitNextLabelActive(bool iActive)
    {
        m_WaitNextTrans.gameObject.SetActive(iActive);
    }
    // 開始顯示問題資料
    public void UpdateQuestion(LiveQuestion iQuestion)
    {
        // Keeps the whole question record so the answer texts below come from it.
        m_RecordQuestionData = iQuestion;

        // 1.重置顯示資訊
        m_AnswerTrans.gameObject.SetActive(false);

        SetWaitNextLabelActive(false);

        // 2.顯示新的資訊
        m_QuestionNumStr = iQuestion.m_QuestionNum.ToString();
        m_QuestionContentStr = iQuestion.m_Question;

        R_Company tRCompany = TableData.GetData<R_Company>(iQuestion.m_CompanyID);
		// The sponsor name and logo are handled separately: a missing table row or an empty field
		// hides only its own widget.
		if (tRCompany == null || string.IsNullOrEmpty(tRCompany.Company))
		{
			m_CompanyLabel.gameObject.SetActive(false);
		}
		else
		{
			m_CompanyLabel.gameObject.SetActive(true);
			m_CompanyLabel.text = string.Format("本題由 {0} 出題", tRCompany.Company);
		}

		if (tRCompany == null || string.IsNullOrEmpty(tRCompany.Logo))
		{
			m_CompanySprite.gameObject.SetActive(false);
		}
		else
		{
			m_CompanySprite.gameObject.SetActive(true);
			CommonObject<ImageManager>.Object.GetPic(m_CompanySprite, tRCompany.Logo);
		}
         
        R_QuestionType tRQuestionT2 = TableData.GetData<R_QuestionType>(iQuestion.m_QuestionType);
        m_QuestionTitleStr = tRQuestionT2.mTypeTitle;
        // The table holds 0–255 channels, scaled to 0–1; for example 255, 128, 0 gives 1, about
        // 0.502, and 0.
        m_TitleColor.color = new Color(tRQuestionT2.mRed / 255f, tRQuestionT2.mGreen / 255f, tRQuestionT2.mBlue / 255f);
        // Restores sprites, scale and visibility left over from the previous question's click or
        // result.
        ResetAnswerBtn();
        
        // Rewinding before enabling replays the container's scale tween from its start for every
        // question.
        m_AnswerTweenS.ResetToBeginning();
        m_AnswerTweenS.enabled = true;
        m_AnswerAStr = m_RecordQuestionData.m_AnswerA;
        m_AnswerBStr = m_RecordQuestionData.m_AnswerB;
        m_AnswerCStr = m_RecordQuestionData.m_AnswerC;
        m_AnswerDStr = m_RecordQuestionData.m_AnswerD;
        m_AnswerTrans.gameObject.SetActive(true);

        if (!m_GameZoneTrans.gameObject.activeSelf)
        {
            m_GameZoneTrans.gameObject.SetActive(true);
        }
        
        // Shows whatever m_CountWaitForAnsTime holds now, which is 10 when it has just been reset.
        m_GameCountTimeStr = ((int)m_CountWaitForAnsTime).ToString();
        m_GameCountTimeObjActive = true;
        // Starts the 3 second lockout that Update counts down.
        m_IsShowQuestion = true;
    }
    // 開始計算倒數時間
    public void StartAnswerCount()
    {
        // Update decrements from the current m_CountWaitForAnsTime value, not from a fresh 10.5.
        m_IsWaitForAns = true;        // 此時的時間都可以作答
        m_IsCanPressBtn = true;       // 可按答案按鈕
    }
    // 當答案按鈕被按下
    public void OnBtnAnswerClick(GameObject iObj)
    {
        // 若不可按時，直接結束不送出答案
        if (!m_IsCanPressBtn) return;   

        byte tAnswer = 0;
        // Names match the children found in Create; for example, Btn_AnswerC sends 3.
        switch (iObj.name)
        {
            case "Btn_AnswerA":
                tAnswer = 1;
                break;
            case "Btn_AnswerB":
                tAnswer = 2;
                break;
            case "Btn_AnswerC":
                tAnswer = 3;
                break;
            case "Btn_AnswerD":
                tAnswer = 4;
                break;
        }
		PlayerControl.CurrentControl.Send_FenvoTec_EventLiveAnswer(tAnswer);
        // The ball_O sprite marks the chosen button; ResetAnswerBtn restores ball_B.
        iObj.GetComponent<UIButton>().normalSprite = "ball_O";
        iObj.GetComponent<UIButton>().hoverSprite = "ball_O";
        m_IsCanPressBtn = false;
    }
    // 重置答案區域
    private void ResetAnswerBtn()
    {
        for (int i = 0; i < m_AnswerBtnObjAy.Length; i++)
        {
            m_AnswerBtnObjAy[i].GetComponent<UIButton>().normalSprite = "ball_B";
            m_AnswerBtnObjAy[i].GetComponent<UIButton>().hoverSprite = "ball_B";
            // Resetting to scale 1 undoes the SHOW_ANSWER_SIZE enlargement applied by ShowResult.
            m_AnswerBtnObjAy[i].transform.localScale = Vector3.one;
            m_AnswerBtnObjAy[i].gameObject.SetActive(true);
        }
    }
    #endregion

    #region 答題結果區域方法
    // 開始顯示答題結果
    public void ShowResult(LiveQuestionResult iResult)
    {
        for (int i = 0; i < m_AnswerBtnObjAy.Length; i++)
        {
            m_AnswerBtnObjAy[i].gameObject.SetActive(false);
        }
        // m_RightAnswer is 1-based: 4 gives index 3, so button D is scaled to 1.2 on every axis
        // and is the only one left visible.
        m_AnswerBtnObjAy[iResult.m_RightAnswer - 1].transform.localScale = new Vector3(SHOW_ANSWER_SIZE, 
            SHOW_ANSWER_SIZE, SHOW_ANSWER_SIZE);
        m_AnswerBtnObjAy[iResult.m_RightAnswer - 1].gameObject.SetActive(true);
    }
    #endregion
}
