/*
 * Runs the chamber TV show screens by switching among three page controllers: a lobby, a door
 * selection view and an answer view. Most public entry points put one controller on a page, set
 * the other two to Hide, and may add a sound or marquee message. Question 0 is the door round,
 * handled by the door view; later questions go to the answer view. Both views send the player's
 * choice back through OnSubmitAnswer to the player control. The answer view's stored question
 * number decides later branches in StartAnswer and DoAnswerResult. Update turns on one of three
 * connection lights each frame from the heartbeat state.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 天龍寺電視牆介面．
/// </summary>
public class ChamberUI : UIController, IUIPrefab
{
    private UI_001 _LobbyUI;
    private UI_door _SelectUI;
    private UI_003 _AnswerUI;
	
	protected GameObject LobbyUI01;
	protected GameObject Door;      
	protected GameObject AnswerUI01;  
	protected GameObject Effect01;
	protected GameObject Effect_ADtime;  
	protected GameObject Effect_answer;
	protected GameObject Effect_count0;
	protected GameObject Effect_count;
	protected GameObject Effect_lose;
	protected GameObject Effect_win;
	protected GameObject Effect_final_answer;
	protected GameObject conection01;
    protected GameObject conection02;
    protected GameObject conection03;
    protected GameObject Effect_loading;
    protected GameObject Effect_loading2;
    protected GameObject Effect_select;
    protected GameObject Effect_notselect;
	
	protected GameObject Effect_doorA;
	protected GameObject Effect_doorB;
	protected GameObject Effect_doorC;
	protected GameObject Effect_door_count0;

    /// <summary>
    /// Starts true and is cleared on the first showing, so the queen remind page appears only once.
    /// Every later showing goes straight to the waiting page.
    /// </summary>
    private bool _isQueenRemind = true;
	
	/// <summary>
	/// Index order must match the prefab: 1 lobby, 2 door, 3 answer, 4 a container whose children
	/// get a render depth in Create. Indices 5 to 22 are effects and the three connection lights.
	/// Index 0 is not read.
	/// </summary>
	void IUIPrefab.Attach(GameObject[] go)
	{
	    LobbyUI01 = go[1];
        LobbyUI01.AddComponent<UI_001>();
		
        Door = go[2];
        Door.AddComponent<UI_door>();
		
        AnswerUI01 = go[3];
        AnswerUI01.AddComponent<UI_003>();
		
		Effect01 = go[4];
		
        Effect_ADtime = go[5];
        Effect_ADtime.AddComponent<Effect_ADtime>();
		
		Effect_answer = go[6];
		Effect_answer.AddComponent<Effect_answer>();
		
        Effect_count0 = go[7];
        Effect_count0.AddComponent<Effect_003b>();
		
		Effect_count = go[8];
		Effect_count.AddComponent<Effect_count_2>();
		
        Effect_lose = go[9];
		Effect_lose.AddComponent<Effect_lose>();
		
		Effect_win = go[10];
		Effect_win.AddComponent<Effect_win3>();
		
		Effect_final_answer = go[11];
		Effect_final_answer.AddComponent<Effect_final_answer2>();
		
		conection01 = go[12];
		conection01.AddComponent<connection01>();
		
		conection02 = go[13];
		conection02.AddComponent<connection02>();
		
		conection03 = go[14];
		conection03.AddComponent<connection03>();
		
        Effect_loading = go[15];       
		Effect_loading.AddComponent<loading>();
        
        Effect_loading2 = go[16];
		Effect_loading2.AddComponent<loading2>();
		
        Effect_select = go[17];
		Effect_select.AddComponent<Effect_select>();
		
        Effect_notselect = go[18];
		Effect_notselect.AddComponent<Effect_notselect>();
		
		Effect_doorA = go[19];
		Effect_doorA.AddComponent<Effect_doorA>();
		
		Effect_doorB = go[20];
		Effect_doorB.AddComponent<Effect_doorB>();
		
		Effect_doorC = go[21];
		Effect_doorC.AddComponent<Effect_doorC>();
		
		Effect_door_count0 = go[22];
		Effect_door_count0.AddComponent<Effect_003_door>();
	}
	
    /// <summary>
    /// Reads the objects stored by Attach, so it must run after it. The door and answer views share
    /// Effect_count as their second count effect but get different first ones.
    /// </summary>
    protected override void Create()
    {
        _LobbyUI = Component<UI_001>(LobbyUI01);
        _LobbyUI.Effect_Loadings[0] = Effect_loading;
        _LobbyUI.Effect_Loadings[1] = Effect_loading2;
        _LobbyUI.Effect_QueenSelect[0] = Effect_select;
        _LobbyUI.Effect_QueenSelect[1] = Effect_notselect;
        
        _SelectUI = Component<UI_door>(Door);
        _SelectUI.OnSubmitAnswer = OnSubmitAnswer;
        _SelectUI.CountEffect[0] = Effect_door_count0;
        _SelectUI.CountEffect[1] = Effect_count;
        _SelectUI.Effect_door[0] = Effect_doorA;
        _SelectUI.Effect_door[1] = Effect_doorB;
        _SelectUI.Effect_door[2] = Effect_doorC;
        
        _AnswerUI = Component<UI_003>(AnswerUI01);
        _AnswerUI.OnSubmitAnswer = OnSubmitAnswer;
        _AnswerUI.CountEffect[0] = Effect_count0;
        _AnswerUI.CountEffect[1] = Effect_count;
        _AnswerUI.SelectAnswerEffect = Effect_answer;
        _AnswerUI.WinEffect = Effect_win;
        _AnswerUI.LoseEffect = Effect_lose;
        _AnswerUI.AdvertisingEffect = Effect_ADtime;
        _AnswerUI.FinalWinEffect = Effect_final_answer;
        
        // Only the direct children of Effect01 get render depth 50; deeper descendants are left as
        // they are.
        Transform children = Effect01.GetComponent<Transform>();
        foreach (Transform child in children)
        {
            SetRenderDepth dep = child.gameObject.AddComponent<SetRenderDepth>();
            dep.renderDepth = 50;
        }

        // Registering OnVisible makes the page choice happen on every showing, not only once here.
        EventHandler.OnShowForm = OnVisible;
    }

    /// <summary>
    /// 介面顯示時．
    /// </summary>
    private void OnVisible()
    {
        // Sets the shared background picture to the chamber type each time the form is shown.
        CommonObject<BackGround>.Object.PicType = BackGroundType.Chamber;
        if (_isQueenRemind)
        {
            _isQueenRemind = false;
            ShowQueenRemind();
        }
        else
        {
            WaitEnterChamber();
        }
    }

    /// <summary>
    /// 提交本題的答案．
    /// </summary>
    /// <param name="answer">本題的答案．</param>
    private void OnSubmitAnswer(byte answer)
    {
        // The byte chosen in the door or answer view is forwarded unchanged to the player control.
        PlayerControl.CurrentControl.Send_TV_Show_SelectAnswer(answer);
        CommonFunction.DebugMsg(string.Format("答題選擇：{0}", answer));
    }

    /// <summary>
    /// 登入Facebook成功．
    /// </summary>
    private void FacebookLoginSuccessful()
    {
    }

    /// <summary>
    /// 登入Facebook失敗．
    /// </summary>
    /// <param name="error">失敗的原因．</param>
    private void FacebookLoginFailed(string error)
    {
    }

    /// <summary>
    /// 向 Facebook 朋友分享本次挑戰成績成功．
    /// </summary>
    private void FacebookFriendRequestSuccessful()
    {
    }

    /// <summary>
    /// 顯示失格提醒．
    /// </summary>
    public void ShowQueenRemind()
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.QueenRemind);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
    }

    /// <summary>
    /// 進入候選區且等待進入天龍寺．
    /// </summary>
    public void WaitEnterChamber()
    {
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.WaitEnterChamber);
    }

    /// <summary>
    /// 進入天龍寺．
    /// </summary>
    public void EnterChamber()
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.WaitSelectDoor);
        AudioClipManager.Instance.PlayAudio(eSoundItem.QueenSelected);
        Marquee.RunMessageId(1);
    }

    /// <summary>
    /// 進入天龍寺失敗．
    /// </summary>
    public void EnterChamberFail()
    {
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.EnterChamberFail);
        AudioClipManager.Instance.PlayAudio(eSoundItem.QueenUnselected);
    }

    /// <summary>
    /// 等待選門．
    /// </summary>
    public void SelectDoor()
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.WaitSelectDoor);
    }

    /// <summary>
    /// 天龍寺開始出題．
    /// </summary>
    /// <param name="question">第幾題．</param>
    /// <param name="challengers">挑戰者人數．</param>
    public void StartQuestion(int question, uint challengers)
    {
        // If the form is not ready, the call is deferred. The coroutine polls once per frame, then
        // calls this method again with the same arguments, so an early question start is replayed
        // rather than dropped.
        if (!IsReady)
        {
            StartCoroutine(WaitForStartQuestion(question, challengers));
            return;
        }

        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        // The door round still stores its question number on the answer view, because StartAnswer
        // and DoAnswerResult read _AnswerUI.CurrentQuestion. For example, StartQuestion(0, 120)
        // shows the door prompt with 120 challengers, and StartQuestion(3, 80) shows question 3 in
        // the answer view with 80.
        if (question == 0)
        {
            _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);

            _AnswerUI.CurrentQuestion = question;
            _SelectUI.CurrentChallengers = challengers;
            _SelectUI.SetActivePage(UI_door.ActivePageEnum.PromptSelectDoor);
        }
        else
        {
            _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
            _AnswerUI.CurrentQuestion = question;
            _AnswerUI.CurrentChallengers = challengers;
            _AnswerUI.SetActivePage(UI_003.ActivePageEnum.ShowQuestion);
        }
    }

    public IEnumerator WaitForStartQuestion(int question, uint challengers)
    {
        while (!IsReady)
        {
            // Yielding 0 waits one frame before checking IsReady again.
            yield return 0;
        }
        StartQuestion(question, challengers);
    }

    /// <summary>
    /// 改變挑戰者人數．
    /// </summary>
    /// <param name="challengers">挑戰者人數．</param>
    public void UpdateChallengers(uint challengers)
    {
        // Both views get the count, so whichever one is shown next has the current number.
        _SelectUI.CurrentChallengers = challengers;
        _AnswerUI.CurrentChallengers = challengers;
    }

    /// <summary>
    /// 開始答題．
    /// </summary>
    /// <param name="buttons">A選項 按鈕是否可用 1B B選項 按鈕是否可用 1B C選項 按鈕是否可用 1B</param>
    public void StartAnswer(byte buttons)
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);

        // Branches on the question number stored by the last StartQuestion. In the door round the
        // buttons byte is ignored and the door view switches to its selection page.
        if (_AnswerUI.CurrentQuestion == 0)
        {
            _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
            _SelectUI.SetActivePage(UI_door.ActivePageEnum.SelectDoor);
        }
        else
        {
            _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
            // The byte is passed through as is; the answer view decides which buttons it enables.
            _AnswerUI.AnswerButtons = buttons;
            _AnswerUI.SetActivePage(UI_003.ActivePageEnum.SelectAnswer);
        }
    }

    /// <summary>
    /// 執行答案的結果．
    /// </summary>
    /// <param name="answer">答案．</param>
    /// <param name="winQuestuions">答對題數．</param>
    /// <param name="winChallengers">答對人數．</param>
    public void DoAnswerResult(byte answer, byte winQuestuions, uint winChallengers)
    {
        // answer is a result code, not a choice: codes 0 to 4 are handled and any other value
        // changes nothing.
        switch (answer)
        {
            case 0: // 答對．
                // In the door round (question 0), a correct result changes no page and plays no
                // sound.
                if (_AnswerUI.CurrentQuestion > 0)
                {
                    AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
                    _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
                    _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
                    _AnswerUI.SetActivePage(UI_003.ActivePageEnum.AnswerOK);
                }
                break;

            case 1: // 答錯．
                AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
                _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
                _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
                _AnswerUI.SetActivePage(UI_003.ActivePageEnum.AnswerError);
                // The Facebook post page is set up only after 3.5 seconds, so the error page stays
                // on screen meanwhile. Label page 1 gets the right-answer count and winner count
                // from this call.
                IEnumerator waitAnwarError = WaitForAction(3.5f, () =>
                {
                    _LobbyUI.AskPostFacebookMessage.WinQuestuions = winQuestuions;
                    _LobbyUI.AskPostFacebookMessage.WinChallengers = winChallengers;
                    _LobbyUI.AskPostFacebookMessage.ShowLabelPage = 1;
                    _LobbyUI.SetActivePage(UI_001.ActivePageEnum.PostToFB);
                    _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
                });
                StartCoroutine(waitAnwarError);
                // The marquee message is sent at once, not after the delay.
                Marquee.RunMessageId(3);
                break;

            case 2: // 前3天分享，等待時機結束．
                // Switches after 0.1 seconds to label page 2, carrying the same counts as the
                // wrong-answer case.
                IEnumerator waitShareTime = WaitForAction(0.1f, () =>
                {
                    _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
                    _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);

                    _LobbyUI.AskPostFacebookMessage.WinQuestuions = winQuestuions;
                    _LobbyUI.AskPostFacebookMessage.WinChallengers = winChallengers;
                    _LobbyUI.AskPostFacebookMessage.ShowLabelPage = 2;
                    _LobbyUI.SetActivePage(UI_001.ActivePageEnum.PostToFB);
                });
                StartCoroutine(waitShareTime);
                break;

            case 3: // 作答時間已結束．
                _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
                _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
                _AnswerUI.SetActivePage(UI_003.ActivePageEnum.AnswerTimeout);
                break;

            case 4: // 天龍寺本回合結束．跳出FB分享系統介面
                // Label page 0 is shown and the counts are not written, so the Facebook page keeps
                // whatever counts were set before.
                IEnumerator waitRoundEnd = WaitForAction(0.1f, () =>
                {
                    _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
                    _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);
                    _LobbyUI.AskPostFacebookMessage.ShowLabelPage = 0;
                    _LobbyUI.SetActivePage(UI_001.ActivePageEnum.PostToFB);
                });
                StartCoroutine(waitRoundEnd);
                break;
        }
    }

    /// <summary>
    /// 執行臨時宣告的結果．
    /// </summary>
    public void DoChallengeSuccess()
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        // The answer view is put on its last-answer page and the success sound is played.
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.AnswerLastOK);

        AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerLastSuccess);
    }

    /// <summary>
    /// 天龍寺播放廣告．
    /// </summary>
    public void DoPlayAdvertise()
    {
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Advertise);
    }

    /// <summary>
    /// 執行電視節目即將結束．
    /// </summary>
    public void DoTVShowEnd()
    {
        // The live flag is cleared before every UI is hidden, and then only SimulateUI is shown.
        Login.Instance.IsOpenLive = false;
        _LobbyUI.SetActivePage(UI_001.ActivePageEnum.Hide);
        _SelectUI.SetActivePage(UI_door.ActivePageEnum.Hide);
        _AnswerUI.SetActivePage(UI_003.ActivePageEnum.Hide);

        UIStation.Instance.HideAllUI();
        UIStation.Class<SimulateUI>().Show();
    }

    /// <summary>
    /// Runs action once after the given seconds, as a coroutine on this form; a null action just
    /// ends it.
    /// </summary>
    private IEnumerator WaitForAction(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        if (action != null)
        {
            action();
        }
    }
	
	/// <summary>
	/// Each frame lights one connection object. All three are off when
	/// AppSettings.ConnectLightDisabled is nonzero. Otherwise 01 is on when disconnected, 02 when
	/// connected with a poor signal, and 03 when connected with a good signal. Each object is
	/// tested first, since a missing or destroyed Unity object converts to false.
	/// </summary>
	void Update()
	{
        // With no player control or heartbeat state, the lights keep whatever they last showed.
        if (PlayerControl.CurrentControl == null || PlayerControl.CurrentControl.HeartbeatState == null)
        {
            return;
        }

        Heartbeat state = PlayerControl.CurrentControl.HeartbeatState;

        if (AppSettings.ConnectLightDisabled != 0)
        {
            if (conection01)
            {
                conection01.SetActive(false);
            }

            if (conection02)
            {
                conection02.SetActive(false);
            }

            if (conection03)
            {
                conection03.SetActive(false);
            }
        }
        else if (!state.IsConnected)
        {
            if (conection01)
            {
                conection01.SetActive(true);
            }

            if (conection02)
            {
                conection02.SetActive(false);
            }

            if (conection03)
            {
                conection03.SetActive(false);
            }
        }
        else if (!state.IsGoodSignal)
        {
            if (conection01)
            {
                conection01.SetActive(false);
            }

            if (conection02)
            {
                conection02.SetActive(true);
            }

            if (conection03)
            {
                conection03.SetActive(false);
            }
        }
        else
        {
            if (conection01)
            {
                conection01.SetActive(false);
            }

            if (conection02)
            {
                conection02.SetActive(false);
            }

            if (conection03)
            {
                conection03.SetActive(true);
            }
        }
	}
}
