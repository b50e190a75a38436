/*
 * Turns server messages into client state changes. Awake finds the PlayerControl on the same
 * GameObject, clears its packet's callback table and registers one handler per (main, sub)
 * protocol pair, so PlayerPacket calls the matching handler when that message arrives. Each
 * handler reads its fields from PlayerPacket with sequential Decode calls. The order and width of
 * those calls must match the server's layout exactly: one read too many or too few shifts every
 * later field. Decoded values go into shared objects such as PlayerData, Login, Fight and Stage,
 * and the handlers then open, refresh or close UI through UIStation or queue events on
 * GameEventManager.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;
using Facebook;

/// <summary>
/// 專責解讀Server送來的封包
/// </summary>
public class ProtocolDecoder : MonoBehaviour
{
	//引用PlayerControl
	private PlayerControl _control;
	/// <summary>
	/// Seconds WaitServerRespondedInLogin waits before checking whether a login reply has arrived.
	/// </summary>
	private const float SERVER_RESPOND_TIME = 20f;
	/// <summary>
	/// Set by the Instance getter on first access and then reused.
	/// </summary>
	private static ProtocolDecoder _instance;

	/// <summary>
	/// Handles result 2 of message 2-5. It drops the connection and hides the server-connect
	/// loading indicator before asking the user to update, passing CommonFunction.OpenGameURL as
	/// the dialog's callback.
	/// </summary>
	private void ShowPackageUpdateDialog()
	{
		_control.Network.DoDisconnect();
		Loading.Instance.Show(false, LoadingKind.ServerConnect);
		PromptDialog.Instance.ShowMessageAsk("請重新下載或更新最新版本", CommonFunction.OpenGameURL);
	}

	/// <summary>
	/// Handles result 1 of 2-5 with the same sequence as ShowPackageUpdateDialog. The only
	/// difference is that it passes CommonFunction.RestartGame as the callback.
	/// </summary>
	private void ShowFileUpdateDialog()
	{
		_control.Network.DoDisconnect();
		Loading.Instance.Show(false, LoadingKind.ServerConnect);
		PromptDialog.Instance.ShowMessageAsk("請重新下載或更新最新版本",CommonFunction.RestartGame);
	}
	
	/// <summary>
	/// Scratch buffer for the 2-1 disconnect log text. Protocol_System_1 empties it before each
	/// use, and OnDestroy empties it and drops the reference.
	/// </summary>
	System.Text.StringBuilder _rcvContent = new System.Text.StringBuilder();
	System.Text.StringBuilder _sendContent = new System.Text.StringBuilder();
	/// <summary>
	/// Scratch buffer for the 3-1 log line, emptied at the start of each Protocol_Player_Data_1
	/// call.
	/// </summary>
	System.Text.StringBuilder _stringBuffer = new System.Text.StringBuilder();

	#region MonoBehaviour接口函數

	/// <summary>
	/// The PlayerControl's packet reader. Every handler decodes its fields from it, so it must be
	/// set before SetUpAllReceiveProtocol runs.
	/// </summary>
	private PlayerPacket PlayerPacket { get; set; }

	/// <summary>
	/// Requires a PlayerControl on the same GameObject. Order matters here: PlayerPacket is taken
	/// from the control first, ClearProtocolEvent runs next, and only then are the registrations
	/// made on the cleared table.
	/// </summary>
	void Awake()
	{
		_control = this.gameObject.GetComponent<PlayerControl>();
		PlayerPacket = _control.PlayerPacket;

		PlayerPacket.ClearProtocolEvent();
		SetUpAllReceiveProtocol();
	}
	/// <summary>
	/// On destruction, empties both buffers and drops the references to the control and the
	/// buffers.
	/// </summary>
	void OnDestroy()
	{
		_rcvContent.Remove(0, _rcvContent.Length);
		_sendContent.Remove(0, _sendContent.Length);

		_control = null;
		_rcvContent = null;
		_sendContent = null;

	}
	#endregion

	#region 靜態成員
	/// <summary>
	/// Looks up the ProtocolDecoder component on PlayerControl.CurrentControl the first time it is
	/// read. Once _instance is set, the cached value is returned without checking CurrentControl
	/// again.
	/// </summary>
	public static ProtocolDecoder Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = PlayerControl.CurrentControl.GetComponent<ProtocolDecoder>();
			}
			return _instance;
		}
	}
	#endregion

	#region SetUp Protocol

	/// <summary>
	/// Coroutine that waits SERVER_RESPOND_TIME (20 s). It then disconnects only if the network is
	/// still connected and no login reply (1-1 to 1-4) has set IsServerResponded.
	/// </summary>
	IEnumerator WaitServerRespondedInLogin()
	{
		yield return new WaitForSeconds(SERVER_RESPOND_TIME);
		if(!_control.IsServerResponded && _control.IsNetworkConnected)
		{
			_control.Disconnect();
		}
	}

	/// <summary>
	/// 當收到封包後，會執行註冊到CommandEvent裡面的函式
	/// </summary>
	public void SetUpAllReceiveProtocol()
	{
		// Keys are (main protocol, sub protocol). By the method names, 1 is login, 2 system, 3
		// player data, 4 the TV show, 8 mail and 9 to 11 the fight, skill and ranking groups. Any
		// pair not listed gets no handler from this class.
		PlayerPacket.AddProtocolCallback(1, 1, Protocol_Login_1);
		PlayerPacket.AddProtocolCallback(1, 2, Protocol_Login_2);
		PlayerPacket.AddProtocolCallback(1, 3, Protocol_Login_3);
		PlayerPacket.AddProtocolCallback(1, 4, Protocol_Login_4);
		PlayerPacket.AddProtocolCallback(1, 5, Protocol_Login_5);
		PlayerPacket.AddProtocolCallback(1, 6, Protocol_Login_6);
		PlayerPacket.AddProtocolCallback(1, 7, Protocol_Login_7);
		PlayerPacket.AddProtocolCallback(1, 8, Protocol_Login_8);
		

		PlayerPacket.AddProtocolCallback(2, 1, Protocol_System_1);
		PlayerPacket.AddProtocolCallback(2, 2, Protocol_System_2);
		PlayerPacket.AddProtocolCallback(2, 3, Protocol_System_3);
		PlayerPacket.AddProtocolCallback(2, 4, Protocol_System_4);
		PlayerPacket.AddProtocolCallback(2, 5, Protocol_System_5);
		PlayerPacket.AddProtocolCallback(2, 6, Protocol_System_6);
		PlayerPacket.AddProtocolCallback(2, 7, Protocol_System_7);
		PlayerPacket.AddProtocolCallback(2, 8, Protocol_System_8);
		PlayerPacket.AddProtocolCallback(2, 10, Protocol_System_10);
		PlayerPacket.AddProtocolCallback(2, 11, Protocol_System_11);
		PlayerPacket.AddProtocolCallback(2, 12, Protocol_System_12);
		

		PlayerPacket.AddProtocolCallback(4, 1, Protocol_TV_1);
		PlayerPacket.AddProtocolCallback(4, 2, Protocol_TV_2);
		PlayerPacket.AddProtocolCallback(4, 3, Protocol_TV_3);
		PlayerPacket.AddProtocolCallback(4, 4, Protocol_TV_4);
		PlayerPacket.AddProtocolCallback(4, 5, Protocol_TV_5);
		PlayerPacket.AddProtocolCallback(4, 6, Protocol_TV_6);
		PlayerPacket.AddProtocolCallback(4, 7, Protocol_TV_7);
		PlayerPacket.AddProtocolCallback(4, 8, Protocol_TV_8);
		PlayerPacket.AddProtocolCallback(4, 9, Protocol_TV_9);
		PlayerPacket.AddProtocolCallback(4, 10, Protocol_TV_10);
		PlayerPacket.AddProtocolCallback(4, 11, Protocol_TV_11);

		PlayerPacket.AddProtocolCallback(6, 6, Protocol_QueenExam_6);//今日可否挑戰次數

		// Registers 3-1, 3-3 and 3-4. The skill list arrives as 3-3 kind 3 and reaches
		// Protocol_RcvSkillData through Protocol_Player_Data_3, not through its own registration.
		PlayerPacket.AddProtocolCallback(3, 1, Protocol_Player_Data_1);
		PlayerPacket.AddProtocolCallback(3, 3, Protocol_Player_Data_3);
		PlayerPacket.AddProtocolCallback(3, 4, Protocol_Player_Data_4);

		PlayerPacket.AddProtocolCallback(8, 1, Protocol_DragonMail_1);
		PlayerPacket.AddProtocolCallback(8, 3, Protocol_DragonMail_3);

		#region - 知識龍 挑戰關卡 -

		PlayerPacket.AddProtocolCallback(9, 1, Protocol_FenvoTec_Fight_1);
		PlayerPacket.AddProtocolCallback(9, 2, Protocol_FenvoTec_Fight_2);
		PlayerPacket.AddProtocolCallback(9, 3, Protocol_FenvoTec_Fight_3);
		PlayerPacket.AddProtocolCallback(9, 4, Protocol_FenvoTec_Fight_4);
		PlayerPacket.AddProtocolCallback(9, 6, Protocol_FenvoTec_Fight_6);

		#endregion

		#region - 知識龍 技能系統 -

		PlayerPacket.AddProtocolCallback(10, 1, Protocol_FenvoTec_Skill_1);
		PlayerPacket.AddProtocolCallback(10, 2, Protocol_FenvoTec_Skill_2);
		PlayerPacket.AddProtocolCallback(10, 3, Protocol_FenvoTec_Skill_3);
		PlayerPacket.AddProtocolCallback(10, 4, Protocol_FenvoTec_Skill_4);

		#endregion

		#region - 知識龍 排行榜 -

		PlayerPacket.AddProtocolCallback(11, 1, Protocol_FenvoTec_Ranking_1);
		PlayerPacket.AddProtocolCallback(11, 2, Protocol_FenvoTec_Ranking_2);
		PlayerPacket.AddProtocolCallback(11, 3, Protocol_FenvoTec_Ranking_3);
		PlayerPacket.AddProtocolCallback(11, 4, Protocol_FenvoTec_Ranking_4);

		#endregion
	}

	#endregion

	#region - 登入 -
	/// <summary>
	/// Login result. IsServerResponded is set before anything is decoded, so the 20-second watchdog
	/// counts this as a reply even if a later step throws.
	/// </summary>
	void Protocol_Login_1()
	{
		_control.IsServerResponded = true;

		// A single unsigned byte. 0 means success; any other value is a failure cause, whose
		// meanings are listed in the debug message below.
		Byte tempReceiveResult = this.PlayerPacket.DecodeUInt8();

        if (tempReceiveResult == 0)
        {
            UI_007.RecordInstallState();
            UIStation.Class<CommonUI>().ShowFacebookMessageLabel(false, null);
        }
        else
        {
            // Every non-zero cause disconnects here, before the Facebook retry check below.
            _control.Disconnect();
        }
        CommonFunction.DebugMsg("S:1-1.登入結果【1.密碼錯誤  2.目前無法登入 3.登入中，請稍待  4.目前密室內過於擁擠，請稍候再嘗試進入  5.重覆登入  6.帳號錯誤  7.閒置過久 8.請更新App, 9.您尚未登錄個人資訊。目前非個人資訊開放登錄時間，請於開放時間內進行登錄, 10.帳號不允許有特殊符號  Cause=" + tempReceiveResult);

        if (LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible)
            LoginUI.ObjectInstance.ShowLoginMask(false);
        // Cause 1 on a Facebook login skips LoginResultEvent: the client logs out of Facebook and
        // starts LoginByFacebook again. Every other combination, including success, queues
        // LoginResultEvent with the raw cause.
        if (Login.Instance.LoginAccountType == Login.AccountType.Facebook && tempReceiveResult == 1)//用FB帳號登入，但server沒有帳號資訊
        {
            UIStation.Class<CommonUI>().ShowFacebookMessageLabel(false, null);
            FB.Logout();
            Login.Instance.LoginByFacebook();
        }
        else
            UnitySingletonPersistent<GameEventManager>.Instance.QueueEvent(new LoginResultEvent(tempReceiveResult));
    }

	/// <summary>
	/// The server asks for a new character. This moves ClientTask to CreateCharacter and hides the
	/// server-connect loading indicator so the creation screen can be used.
	/// </summary>
	void Protocol_Login_2()
	{
		_control.IsServerResponded = true;
        ClientTask.Instance.State = ClientState.CreateCharacter;
		CommonFunction.DebugMsg("S:1-2.要求創造新角色");

		Loading.Instance.Show(false, LoadingKind.ServerConnect);
	}

	/// <summary>
	/// Character creation result byte. 0 shows nothing, 1 to 10 show the matching
	/// CStr.CreateRoleResults text over CreateUI, and values above 10 only reach the log.
	/// </summary>
	void Protocol_Login_3()
	{
		_control.IsServerResponded = true;
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:1-3.創造角色結果(1) Cause=" + receivedResult + " -- " + CStr.CreateRoleResults[receivedResult]);


		switch (receivedResult)
		{
			case 0:
				break;
			default:
				if(receivedResult >= 1 && receivedResult <= 10)
                    PromptDialog.Instance.ShowMessage(UIStation.Class<CreateUI>(), CStr.CreateRoleResults[receivedResult]);
				break;
		}

        // CreateUI receives the result only while the client has not yet entered. Once 1-4 has set
        // Entered, the result is not forwarded.
        if (!ClientTask.Instance.IsState(ClientState.Entered))
        {
            UIStation.Class<CreateUI>().DoCreateRoleResult(receivedResult);
        }
	}

	/// <summary>
	/// Login success, carrying the player's full record. The state flags are set before decoding,
	/// so a malformed payload still leaves the client in Entered with IsLogining set.
	/// </summary>
	void Protocol_Login_4()
	{
		_control.IsServerResponded = true;
        ClientTask.Instance.State = ClientState.Entered;
		_control.IsLogining = true;

        // Only CST accounts are saved locally; accounts of any other type skip SaveAccount.
        if (Login.Instance.LoginAccountType == Login.AccountType.CST)
            Login.Instance.SaveAccount();

		CommonFunction.DebugMsg("S:1-4.登入遊戲成功 + 玩家資料(?)");
        // The reads below are the wire layout: byte, uint32, string, byte, uint16, uint32, uint32,
        // uint64, uint32, uint16, then the statistics. Any exception is only logged. The code
        // after the catch still runs, so PlayerData keeps its earlier values if decoding stops
        // partway.
        try
        {
            PlayerLoginData tempData = new PlayerLoginData();

            tempData.LoginWay = this.PlayerPacket.DecodeUInt8();
            tempData.CardID = this.PlayerPacket.DecodeUInt32();
            tempData.Name = this.PlayerPacket.DecodeString();
            tempData.Level = this.PlayerPacket.DecodeUInt8();
            tempData.Lv = this.PlayerPacket.DecodeUInt16();
            tempData.Exp = this.PlayerPacket.DecodeUInt32();
            tempData.Diamond = this.PlayerPacket.DecodeUInt32();
            tempData.Coin = this.PlayerPacket.DecodeUInt64();
            tempData.PocketMoney = this.PlayerPacket.DecodeUInt32();
            tempData.RemainSec = this.PlayerPacket.DecodeUInt16();
            // Turns the relative countdown into an absolute local time. For example, RemainSec =
            // 90 read at 12:00:00 gives a RemainTime of 12:01:30.
            tempData.RemainTime = System.DateTime.Now.AddSeconds(tempData.RemainSec);
            tempData.CombatCount = this.PlayerPacket.DecodeUInt32();
            tempData.WinsCount = this.PlayerPacket.DecodeUInt32();
            tempData.AccumulateCoin = this.PlayerPacket.DecodeUInt64();
            tempData.CorrectAns = this.PlayerPacket.DecodeUInt32();
            tempData.AnsTime = this.PlayerPacket.DecodeUInt32();
            tempData.TitleName = this.PlayerPacket.DecodeUInt16();
            tempData.LevelPicID = this.PlayerPacket.DecodeUInt16();

            tempData.ToString();
            // The temporary record is passed to PlayerData.Update only after every field has
            // decoded.
            PlayerControl.CurrentControl.PlayerData.Update(tempData);
        }
        catch (Exception e)
        {
            CommonFunction.DebugMsg(e.Message);
        }
		Loading.Instance.Show(false, LoadingKind.ServerConnect);

        UnitySingletonPersistent<GameEventManager>.Instance.QueueEvent(LoginEvent.Instance);

        // On the first successful login of this PlayerControl, the flag is cleared and all UI is
        // hidden in favour of SelectEntryUI. Later logins keep the current screen.
        if (_control.NeverLoginSuccessfully)
        {
            _control.NeverLoginSuccessfully = false;
            UIStation.Instance.HideAllUI();
            UIStation.Class<SelectEntryUI>().Show();
        }


        Login.Instance.IsLogin = true;
	}

    /// <summary>
    /// Marks the player as logged in, hides all UI and hands control to
    /// GotoLiveChamberOrKnowledgeQuiz.
    /// </summary>
    void DoLoginResult()
    {
        Login.Instance.IsLogin = true;
        UIStation.Instance.HideAllUI();
        _control.GotoLiveChamberOrKnowledgeQuiz();
    }

	/// <summary>
	/// Server clock: a 16-bit year, then one byte each for month, day, hour and minute. The
	/// DateTime constructor throws ArgumentOutOfRangeException for an impossible date; in that case
	/// ServerTime is not assigned and no event fires.
	/// </summary>
	void Protocol_Login_5()
	{
        DecimalTime tempTime;
        tempTime = new DecimalTime();
        tempTime.Year = this.PlayerPacket.DecodeUInt16();
        tempTime.Mon = this.PlayerPacket.DecodeUInt8();
        tempTime.Day = this.PlayerPacket.DecodeUInt8();
        tempTime.Hour = this.PlayerPacket.DecodeUInt8();
        tempTime.Min = this.PlayerPacket.DecodeUInt8();

        DateTime tempDateTime = new DateTime((int)tempTime.Year, (int)tempTime.Mon, (int)tempTime.Day, (int)tempTime.Hour, (int)tempTime.Min, (int)tempTime.Sec);

        _control.ServerTime = tempDateTime;
        CommonFunction.DevelopMsg("S:1-5.伺服器時間 " + tempDateTime.Year + "-" + tempDateTime.Month + "-" + tempDateTime.Day + " " + tempDateTime.Hour + ":" + tempDateTime.Minute + ":" + tempDateTime.Second);

        // Unlike the login handlers, which use QueueEvent, this one passes the new time to
        // GameEventManager through TriggerEvent.
        UnitySingletonPersistent<GameEventManager>.Instance.TriggerEvent(new UpdateServerTimeEvent(tempDateTime));
	}

	/// <summary>
	/// Line check. The client answers by sending 1-6 straight back to the server, then lets
	/// HeartbeatState reset its ping tracking.
	/// </summary>
	void Protocol_Login_6()
	{
		CommonFunction.DebugMsg("S:1-6.線路檢查");
		_control.SendToServer(1, 6);
		_control.HeartbeatState.CheckResetPing();
    }

	/// <summary>
	/// Name check result. Only 1, 2 and 6 raise a dialog over CreateUI; 0 and other values are only
	/// logged.
	/// </summary>
	void Protocol_Login_7()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:1-7.查名字結果 " + CStr.CreatCharacter013[receivedResult] + " res=" + receivedResult);
		switch(receivedResult)
		{
			case 0:
				break;
			case 1:
			case 2:
            case 6:
                PromptDialog.Instance.ShowMessage(UIStation.Class<CreateUI>(), CStr.CreatCharacter013[receivedResult]);
				break;
		}
	}

	/// <summary>
	/// Heartbeat reply; tells HeartbeatState that its pending ping has completed.
	/// </summary>
	void Protocol_Login_8()
	{
		CommonFunction.DebugMsg("S:1-8.紅綠燈連線");
		_control.HeartbeatState.CallbackPingCompleted();
	}

	#endregion

	#region - 系統 -

	/// <summary>
	/// Server-initiated disconnect. The reason byte is stored in DisconnectRes before the switch,
	/// so later code can see why the link dropped.
	/// </summary>
	void Protocol_System_1()
	{
        if (LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible)
            LoginUI.ObjectInstance.ShowLoginMask(false);
		_rcvContent.Remove(0, _rcvContent.Length);
		Byte tempNumber = this.PlayerPacket.DecodeUInt8();
		_control.DisconnectRes = (NETWORK_DISCONNECT)tempNumber;
		_rcvContent.AppendFormat("S:2-1.被系統斷線, 原因={0}", tempNumber);
		string tempContent = String.Empty;
		// Index 0 and out-of-range reasons get no text. For example, reason 0 leaves tempContent
		// empty, so the generic prompt at the end is skipped.
		if (tempNumber > 0
			&& tempNumber < CStr.NETWORK_BROKENMSG_001.Length)
		{
			tempContent = CStr.NETWORK_BROKENMSG_001[tempNumber];
			_rcvContent.Append(CStr.NETWORK_BROKENMSG_001[tempNumber]);
		}

		switch ((NETWORK_DISCONNECT)tempNumber)
		{
            // Relogin or locked account. The reason is shown on the Facebook label instead of a
            // dialog, IsSendFail is cleared, and the client disconnects and resets to Init. It
            // then returns before the shared logging and prompt below.
            case NETWORK_DISCONNECT.RELOGIN:
            case NETWORK_DISCONNECT.LOCK_ACCOUNT:
                PromptDialog.Instance.HideMessageAsk();
                UIStation.Class<CommonUI>().ShowFacebookMessageLabel(true, tempContent);
                _control.Network.IsSendFail = false;
                Loading.Instance.Show(false, LoadingKind.ServerConnect);
                _control.Disconnect();
                ClientTask.Instance.State = ClientState.Init;
                return;
		    // Server full. Without a fallback address from 2-3, the user only gets the message and
		    // the connection is left untouched. With one, the client disconnects, resets the
		    // request timer and logs in again straight away.
		    case NETWORK_DISCONNECT.LOGIN_PLAYER_MAX_NUM_FULL:
			    {
				    if (string.IsNullOrEmpty(Login.Instance.ServerIP2))
				    {
					    PromptDialog.Instance.ShowMessageAsk(tempContent);
				    }
				    else
				    {
					    _control.Disconnect();

						Login.Instance.ResetNextRequestTime();
					    Login.Instance.DoLogin();
				    }
				    return;
			    }
            // Normal and icon-close exits return at once: nothing is logged, no dialog is shown
            // and Disconnect is not called here.
            case NETWORK_DISCONNECT.NORMAL_EXIT:
            case NETWORK_DISCONNECT.CLOSE_ICON:
                {
                    return;
                }
            // These two reasons show their own disconnect dialog and blank tempContent so the
            // generic prompt below is skipped. They then fall through to the shared disconnect.
            case NETWORK_DISCONNECT.CREATCHARACTEREXCEED:
            case NETWORK_DISCONNECT.NOTCBQUALIFER:
                {
                    LoginUI.ShowDisconnectDialog(tempContent);
                    tempContent = string.Empty;

                    break;
                }
		}

        CommonFunction.DebugMsg(_rcvContent.ToString());

        // The generic prompt appears only when there is text and the server-connect loading
        // indicator is not showing. The disconnect and the reset to Init happen either way.
        if (tempContent != string.Empty && !Loading.Instance.ContainsKind(LoadingKind.ServerConnect))
        {
            PromptDialog.Instance.HideMessageAsk();
            PromptDialog.Instance.ShowMessageAsk(tempContent);
        }
        _control.Disconnect();
        ClientTask.Instance.State = ClientState.Init;
	}
	
	/// <summary>
	/// Free-text marquee; a null or empty string is ignored.
	/// </summary>
	void Protocol_System_2()
	{
		string message = this.PlayerPacket.DecodeString();
		CommonFunction.DebugMsg("S:2-2.跑馬燈訊息："+ message);

		if (!string.IsNullOrEmpty(message))
			UIStation.Class<CommonUI>().DoMarquee(message);
	}

	/// <summary>
	/// Overflow server address. It is stored both as the current IP and as ServerIP2, which
	/// Protocol_System_1 checks when the server reports it is full.
	/// </summary>
	void Protocol_System_3()
	{
		string serverIP2 = this.PlayerPacket.DecodeString();
		CommonFunction.DebugMsg("S:2-3.目前伺服器擁擠中,換登伺服器  IP="+serverIP2);
		Login.Instance.ServerIP2 = serverIP2;
		Login.Instance.ServerIP = serverIP2;
	}

	/// <summary>
	/// Two bytes, server number then server flow, copied straight into PlayerData.
	/// </summary>
	void Protocol_System_4()
	{
		Byte serverNo = this.PlayerPacket.DecodeUInt8();
		Byte serverFlow = this.PlayerPacket.DecodeUInt8();

		PlayerControl.CurrentControl.PlayerData.ServerNo = serverNo;
		PlayerControl.CurrentControl.PlayerData.ServerFlow = serverFlow;

		CommonFunction.DebugMsg("S:2-4.目前登入的伺服器編號 " + ",ServerNO: " + serverNo + " ,ServerFlow: " + serverFlow + " ");

	}

	/// <summary>
	/// Version check. 1 asks for a file update and restart, and 2 for a package update through the
	/// game URL; 0 and any other value do nothing.
	/// </summary>
	void Protocol_System_5()
	{
		Byte receiveResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:2-5.目前伺服器的遊戲版本\u3000結果=" + receiveResult);
		switch (receiveResult)
		{
			case 1:
				ShowFileUpdateDialog();
				break;
			case 2:
				ShowPackageUpdateDialog();
				break;
		}
	}


	/// <summary>
	/// Two flags in order: top-up button, then deposit bonus. MYCARD is enabled only when the first
	/// byte is exactly 1; the second byte is stored raw in DepositBonus.
	/// </summary>
	void Protocol_System_6()
	{
		Byte buyMyCardRes = this.PlayerPacket.DecodeUInt8();
		Byte depositDoubleRes = this.PlayerPacket.DecodeUInt8();
		PlayerControl.CurrentControl.PlayerData.DepositBonus = depositDoubleRes;
		CommonFunction.DebugMsg("S:2-6.目前可使用功能  儲值按鈕="+buyMyCardRes+",儲值加倍="
			+depositDoubleRes);
		GlobalDefine.MYCARD = (buyMyCardRes == 1) ? true : false;
	}

	/// <summary>
	/// Shows server-supplied text in an ask dialog, with no other payload.
	/// </summary>
	void Protocol_System_7()
	{
		string tempContent = this.PlayerPacket.DecodeString();
        PromptDialog.Instance.ShowMessageAsk(tempContent);
	}

	/// <summary>
	/// Marquee by id. The 16-bit id is looked up in the R_Marquee table; a missing row gives an
	/// empty string, so nothing is shown.
	/// </summary>
	void Protocol_System_8()
	{
		CommonFunction.DebugMsg("S:2-8");
		ushort msgID = this.PlayerPacket.DecodeUInt16();
		R_Marquee tempRow = TableData.GetData<R_Marquee>(msgID);
		string messageString = (tempRow == null) ? string.Empty : tempRow.Message;
		CommonFunction.DebugMsg("S:2-8.跑馬燈  訊息編號="+msgID+"  內容="+messageString);
		if (!string.IsNullOrEmpty(messageString))
			UIStation.Class<CommonUI>().DoMarquee(messageString);
    }

    /// <summary>
    /// Title change result. The new 16-bit title id follows only when the result byte is 0, which
    /// is why it is decoded inside the success branch.
    /// </summary>
    void Protocol_System_10()
    {
        CommonFunction.DebugMsg("S:2-10");
        byte bChange = PlayerPacket.DecodeUInt8();

        if( bChange == 0) //0 = 成功
        {
            PlayerControl.CurrentControl.PlayerData.TitleName = PlayerPacket.DecodeUInt16();
            UIStation.Class<TitleNameUI>().UpdateTitleNameResult();

            UIStation.Class<MessageUI>().MessageShow("更換稱號成功");
        }
        else
        {
            CommonFunction.DebugMsg("更換稱號失敗");
            UIStation.Class<MessageUI>().MessageShow("更換稱號失敗");
        }
    }

    /// <summary>
    /// Coin exchange result. A 32-bit amount follows only for 0; 1 and 2 show fixed messages, and
    /// any other value shows nothing.
    /// </summary>
    void Protocol_System_11()
    {
        CommonFunction.DebugMsg("S:2-11");
        byte bCoinState = PlayerPacket.DecodeUInt8();

        switch (bCoinState)
        {
            case 0://成功
                uint bCoin = PlayerPacket.DecodeUInt32(); 
                CommonFunction.DebugMsg("獲得金幣："+ bCoin);
                UIStation.Class<MessageUI>().MessageShow("獲得金幣：" + bCoin);
            break;
            case 1://鑽石不足
                UIStation.Class<MessageUI>().MessageShow("鑽石不足");
                CommonFunction.DebugMsg("鑽石不足"); 
            break;
            case 2://已達上限
                UIStation.Class<MessageUI>().MessageShow("金幣已達上限");
                CommonFunction.DebugMsg("金幣已達上限"); 
            break;
        }
    }

    /// <summary>
    /// Head picture change. As with 2-10, the picture id is present only on success, and every
    /// non-zero result shows the conditions-not-met message.
    /// </summary>
    void Protocol_System_12()
    {
        CommonFunction.DebugMsg("S:2-12");
        byte nGetPic = PlayerPacket.DecodeUInt8();

        if(nGetPic == 0) //成功
        {
            ushort getPicID = PlayerPacket.DecodeUInt16();
            PlayerControl.CurrentControl.PlayerData.LevelPicID = getPicID;

            UIStation.Class<MessageUI>().MessageShow("更換成功");
            CommonFunction.DebugMsg("更換學歷頭圖 成功：" + getPicID);

            UIStation.Class<ChangeHeadIconUI>().UpdateIcon();
        }
        else//條件尚未達到
        {
            UIStation.Class<MessageUI>().MessageShow("條件尚未達到");
            CommonFunction.DebugMsg("更換學歷頭圖 條件尚未達到");
        }


    }

	/// <summary>
	/// Reads one 16-bit value and only logs it.
	/// </summary>
	void Protocol_System_9()
	{
		ushort unreadMailID = this.PlayerPacket.DecodeUInt16();
		CommonFunction.DebugMsg("S:2-9.新手導引標記："+unreadMailID);
	}


	#endregion

	#region - 知識競賽節目 -
	/// <summary>
	/// Show schedule flag. IsReceivedOpenLive records that the answer arrived, and IsOpenLive is
	/// true only for 1.
	/// </summary>
	void Protocol_TV_1()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:4-1.節目時間開始否  結果="+receivedResult);
		Login.Instance.IsReceivedOpenLive = true;
		Login.Instance.IsOpenLive = (receivedResult == 1);
	}

	/// <summary>
	/// 0 enters the chamber and 1 reports failure; other values are ignored.
	/// </summary>
	void Protocol_TV_2()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:4-2.女王開始抽選 結果="+receivedResult);
		switch(receivedResult)
		{
			case 0: UIStation.Class<ChamberUI>().EnterChamber(); break;
			case 1: UIStation.Class<ChamberUI>().EnterChamberFail(); break;
		}
	}

	/// <summary>
	/// A question number byte, then a 32-bit challenger count, both passed straight to ChamberUI.
	/// </summary>
	void Protocol_TV_3()
	{
		Byte playingTimes = this.PlayerPacket.DecodeUInt8();
		UInt32 currentChallengers = this.PlayerPacket.DecodeUInt32();

		CommonFunction.DebugMsg("S:4-3.開始出題  第 "+playingTimes+" 題  挑戰人數="+currentChallengers);

		UIStation.Class<ChamberUI>().StartQuestion(playingTimes, currentChallengers);
	}

	/// <summary>
	/// Maps the button kind to the number of answer buttons: 1 gives 2, 2 gives 3 and 3 gives 4.
	/// Any other kind starts nothing.
	/// </summary>
	void Protocol_TV_4()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:4-4.請作答  按鈕種類="+receivedResult);
		switch(receivedResult)
		{
            case 1: UIStation.Class<ChamberUI>().StartAnswer(2); break;
            case 2: UIStation.Class<ChamberUI>().StartAnswer(3); break;
            case 3: UIStation.Class<ChamberUI>().StartAnswer(4); break;
		}
	}
	/// <summary>
	/// Answer result. Only results 1 and 2 carry the correct-count byte and the 32-bit count of
	/// beaten challengers. Results 0, 3 and 4 decode nothing more and pass zeros, so the extra
	/// reads must stay inside those two cases.
	/// </summary>
	void Protocol_TV_5()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		byte correctRate = 0;
		uint winRate = 0;
		switch(receivedResult)
		{
			case 0:
				CommonFunction.DebugMsg("S:4-5.回答結果  結果=答對  答對題數="+correctRate+"  擊敗挑戰者數="+winRate);
				UIStation.Class<ChamberUI>().DoAnswerResult(receivedResult, correctRate, winRate);
				break;
			case 1:
				correctRate = this.PlayerPacket.DecodeUInt8();
				winRate = this.PlayerPacket.DecodeUInt32();
				CommonFunction.DebugMsg("S:4-5.回答結果  結果=答錯  答對題數="+correctRate+"  擊敗挑戰者數="+winRate);
				UIStation.Class<ChamberUI>().DoAnswerResult(receivedResult, correctRate, winRate);break;
			case 2:
				correctRate = this.PlayerPacket.DecodeUInt8();
				winRate = this.PlayerPacket.DecodeUInt32();
				CommonFunction.DebugMsg("S:4-5.回答結果  結果=答對(藝人答錯)  答對題數="+correctRate+"  擊敗挑戰者數="+winRate);
				UIStation.Class<ChamberUI>().DoAnswerResult(receivedResult, correctRate, winRate);break;
			case 3:
				CommonFunction.DebugMsg("S:4-5.回答結果  結果=逾時回答  答對題數="+correctRate+"  擊敗挑戰者數="+winRate);
				UIStation.Class<ChamberUI>().DoAnswerResult(receivedResult, correctRate, winRate);break;
			case 4:
				CommonFunction.DebugMsg("S:4-5.回答結果  結果=全部答對,秀FB分享  答對題數="+correctRate+"  擊敗挑戰者數="+winRate);
				UIStation.Class<ChamberUI>().DoAnswerResult(receivedResult, correctRate, winRate);break;
		}
        

	}

	/// <summary>
	/// Carries no payload; like 4-7 and 4-8, it forwards straight to ChamberUI.
	/// </summary>
	void Protocol_TV_6()
	{
		CommonFunction.DebugMsg("S:4-6.答對最後一題");
		UIStation.Class<ChamberUI>().DoChallengeSuccess();
	}

	void Protocol_TV_7()
	{
		CommonFunction.DebugMsg("S:4-7.廣告時間");
		UIStation.Class<ChamberUI>().DoPlayAdvertise();
	}

	void Protocol_TV_8()
	{
		CommonFunction.DebugMsg("S:4-8.節目結束");
		UIStation.Class<ChamberUI>().DoTVShowEnd();
	}

	/// <summary>
	/// Carries no payload and is only logged.
	/// </summary>
	void Protocol_TV_9()
	{
		CommonFunction.DebugMsg("S:4-9.模擬題目");
	}

	/// <summary>
	/// Practice mode flag, encoded the opposite way to 4-1: here 0 means open.
	/// </summary>
	void Protocol_TV_10()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:4-10.練習模式是否開啟  [0.開  1.關]："+receivedResult);
		Login.Instance.IsOpenSimulate = (receivedResult == 0);
	}

	/// <summary>
	/// Updates the remaining challenger count shown by ChamberUI.
	/// </summary>
	void Protocol_TV_11()
	{
		UInt32 currentChallengers = this.PlayerPacket.DecodeUInt32();
		CommonFunction.DebugMsg("S:4-11.更新剩餘挑戰人數  挑戰人數="+currentChallengers);

		UIStation.Class<ChamberUI>().UpdateChallengers(currentChallengers);
	}


	/// <summary>
	/// Reads the daily challenge byte and only logs it.
	/// </summary>
	void Protocol_QueenExam_6()
	{
		Byte receivedResult = this.PlayerPacket.DecodeUInt8();
		CommonFunction.DebugMsg("S:6-6.更新今日可否挑戰次數："+receivedResult);
	}

	#endregion

    #region - 玩家資料 -
    
    /// <summary>
    /// Single player-data update. The type byte selects which field follows, and each case decodes
    /// exactly its own payload. An unknown type decodes nothing further and logs only the type.
    /// </summary>
    void Protocol_Player_Data_1()
    {
        byte bType = PlayerPacket.DecodeUInt8();
        // The shared buffer is cleared first because every call reuses it.
        _stringBuffer.Remove(0, _stringBuffer.Length);
        _stringBuffer.AppendFormat("S:3-1.收到玩家新資料：種類={0}  ", bType);
        switch (bType)
        {
            case 1://鑽石
                _control.PlayerData.Diamond = PlayerPacket.DecodeUInt32();

                _stringBuffer.AppendFormat("鑽石={0}", _control.PlayerData.Diamond);
                // MainTitleUI is refreshed only when UIStation reports it already exists.
                if (UIStation.Exist<MainTitleUI>())
                {
                    UIStation.Class<MainTitleUI>().m_UI.Refresh();
                }
                break;
            case 2://金幣
                _control.PlayerData.Coin = PlayerPacket.DecodeUInt64();
                _stringBuffer.AppendFormat("金幣={0}", _control.PlayerData.Coin);
                if (UIStation.Exist<MainTitleUI>())
                {
                    UIStation.Class<MainTitleUI>().m_UI.Refresh();
                }
                break;
            case 3://學歷
                _control.PlayerData.Level = PlayerPacket.DecodeUInt8();

                _stringBuffer.AppendFormat("學歷={0}", _control.PlayerData.Level);
                break;
            case 4://零用錢
                // Pocket money amount, then seconds remaining; both are stored before MainMenuUI
                // refreshes its display.
                _control.PlayerData.PocketMoney = PlayerPacket.DecodeUInt32();
                _control.PlayerData.RemainSec = PlayerPacket.DecodeUInt16();

                _stringBuffer.AppendFormat("獲得零用錢={0}  剩餘秒數={1}", _control.PlayerData.PocketMoney, _control.PlayerData.RemainSec);
                UIStation.Class<MainMenuUI>().m_UI.RefrshPocketMoney();
                break;
            case 5://等級
                {
                    // The old level is captured before it is overwritten so LevelUp can show the
                    // jump. For example, going from Lv 4 to 6 gives OldLv 4 and NewLv 6.
                    ushort lvOld = _control.PlayerData.Lv;
                    ushort lvNew = PlayerPacket.DecodeUInt16();
                    uint nowExp = PlayerPacket.DecodeUInt32();
                    _control.PlayerData.Lv = lvNew;
                    _control.PlayerData.Exp = nowExp;

                    _stringBuffer.AppendFormat("等級={0}  經驗值={1}", lvNew, nowExp);
                    if (UIStation.Exist<MainTitleUI>())
                    {
                        UIStation.Class<MainTitleUI>().m_UI.Refresh();
                    }
                    LevelUp levelUp = CommonObject<LevelUp>.Object;
                    levelUp.OldLv = lvOld;
                    levelUp.NewLv = lvNew;
                    // The prompt is queued on OrderedInvoke instead of being shown at once, so it
                    // waits its turn behind other queued prompts.
                    CommonObject<OrderedInvoke>.Object.Add(levelUp.ShowPrompt);
                }
                break;
            case 6://計數永標
                {
                    ushort nID = PlayerPacket.DecodeUInt16();//永標索引編號
                    ushort nCount = PlayerPacket.DecodeUInt16();//經驗值
                    _stringBuffer.AppendFormat("計數永標索引編號={0}  經驗值={1}", nID, nCount);
                    // Counter flags are written through the static PlayerControl helper, not
                    // through this instance's control.
                    PlayerControl.UpdateStateSignCount(nID, nCount);
                }
                break;
            case 7://更換稱號
                {
                    // Here the title arrives as one byte, whereas 2-10 sends it as 16 bits.
                    ushort newTitle = PlayerPacket.DecodeUInt8();
                    _stringBuffer.AppendFormat("稱號={0}", newTitle);
                    PlayerControl.CurrentControl.PlayerData.TitleName = newTitle;
                }
                break;

			case 8://一次性永標
				{
					ushort nID = PlayerPacket.DecodeUInt16();//永標索引編號
					byte nValue = PlayerPacket.DecodeUInt8();//永標數值
					PlayerControl.UpdateStateSign(nID, nValue);
					_stringBuffer.AppendFormat("永標索引={0}  永標數值={1}", nID, nValue);

					ObtainTitle obtainTitle = CommonObject<ObtainTitle>.Object;
					// Each queued prompt keeps its own message's new signs: the next 3-1 type 8 refills ReceiveSigns
					// while this prompt waits behind another one.
					List<int> obtainSigns = new List<int>(_control.PlayerData.StaticSign.ReceiveSigns);
					CommonObject<OrderedInvoke>.Object.Add(() => { obtainTitle.ObtainSigns = obtainSigns; obtainTitle.ShowPrompt(); });
					
					// Flag index 1 also refreshes the shop tip picture, but only while ShopUI is
					// visible.
					if(nID == 1 && UIStation.Class<ShopUI>().Visible)
						UIStation.Class<ShopUI>().UpdateTipPic();
				}
				break;
			case 9://目前總戰數
				// Types 9 to 12 each overwrite one statistic with the raw decoded value.
				_control.PlayerData.CombatCount = PlayerPacket.DecodeUInt32();

				_stringBuffer.AppendFormat("總戰數={0}", _control.PlayerData.CombatCount);
				break;
			case 10://目前勝利次數
				_control.PlayerData.WinsCount = PlayerPacket.DecodeUInt32();

				_stringBuffer.AppendFormat("勝數={0}", _control.PlayerData.WinsCount);
				break;

			case 11://累積獎金
				_control.PlayerData.AccumulateCoin = PlayerPacket.DecodeUInt64();
				_stringBuffer.AppendFormat("累積獎金={0}", _control.PlayerData.AccumulateCoin);
				break;
			case 12://累積答對題數
				_control.PlayerData.CorrectAns = PlayerPacket.DecodeUInt32();

				_stringBuffer.AppendFormat("總戰數={0}", _control.PlayerData.CorrectAns);
				break;
        }

        // Logs the whole line built above: the type plus any decoded values.
        CommonFunction.DebugMsg(_stringBuffer.ToString());
    }

    /// <summary>
    /// Bulk lists. Kinds 1 and 2 start with a 16-bit count followed by that many id/value pairs; a
    /// count of 0 reads nothing more.
    /// </summary>
    void Protocol_Player_Data_3()
    {
        byte kind = PlayerPacket.DecodeUInt8();
        switch (kind)
        {
            case 1:
                //一次性永標索引列表
                {
                    ushort num = PlayerPacket.DecodeUInt16();
                    ushort id = 0;
                    byte value = 0;
                    for (int i = 0; i < num; ++i)
                    {
                        id = PlayerPacket.DecodeUInt16();
                        // One-time flags carry a byte value, while the counter list below uses 16
                        // bits, so the two loops read different widths.
                        value = PlayerPacket.DecodeUInt8();
                        PlayerControl.UpdateStateSign(id, value);
                        CommonFunction.DebugMsg(string.Format("永標索引[ {0} ] = {1} :: {2}", id, value, PlayerControl.GetStateSign(id)));
                    }
                }
                break;
            case 2:
                //永標計數索引列表
                {
                    ushort num = PlayerPacket.DecodeUInt16();
                    ushort id = 0;
                    ushort count = 0;
                    for (int i = 0; i < num; ++i)
                    {
                        id = PlayerPacket.DecodeUInt16();
                        count = PlayerPacket.DecodeUInt16();
                        PlayerControl.UpdateStateSignCount(id, count);
                        CommonFunction.DebugMsg(string.Format("記數永標索引[ {0} ] = {1}", id, count));
                    }
                }
                break;
            case 3:
                //技能資料列表
                Protocol_RcvSkillData();
                break;
        }
        CommonFunction.DebugMsg("收到 3-3 Kind = " + kind);
    }


    /// <summary>
    /// Pocket money collection. The 32-bit amount follows only on success (0); result 1 is logged,
    /// and other values are ignored.
    /// </summary>
    void Protocol_Player_Data_4()
    {
        byte nGetResult = this.PlayerPacket.DecodeUInt8();

        if (nGetResult == 0)
        {
            CommonFunction.DebugMsg("S：3-4 領零用錢結果 = 成功");
            uint nAmount = this.PlayerPacket.DecodeUInt32();
            UIStation.Class<MainMenuUI>().m_UI.GetPocketMoney(nAmount);
        }
        else if (nGetResult == 1)
            CommonFunction.DebugMsg("S：3-4 領零用錢結果 = 失敗");

    }

    #endregion

    #region - 知識龍信箱 -
    /// <summary>
    /// Mail list. Only result 2 carries mail. Each entry is appended to m_MailDataList, which this
    /// method does not clear.
    /// </summary>
    void Protocol_DragonMail_1()
    {
        byte nResult = this.PlayerPacket.DecodeUInt8();
        if (nResult == 2)
        {
            // The count is one byte, so a message holds at most 255 entries.
            byte mailCount = PlayerPacket.DecodeUInt8();

            MailData tempMailData;//任務系統用
            for (int i = 0; i < mailCount; ++i)
            {
                tempMailData = new MailData();
                tempMailData.m_MailID = this.PlayerPacket.DecodeUInt32();
                tempMailData.m_MailTypeID = this.PlayerPacket.DecodeUInt16();
                // C# evaluates arguments left to right, so these decodes read year (16 bits),
                // month, day, hour and minute in that order, with seconds fixed at 0. An invalid
                // date throws from the DateTime constructor.
                tempMailData.m_Time = new DateTime(this.PlayerPacket.DecodeUInt16(), this.PlayerPacket.DecodeUInt8(), this.PlayerPacket.DecodeUInt8(), this.PlayerPacket.DecodeUInt8(), this.PlayerPacket.DecodeUInt8(), 0);
                CommonFunction.DebugMsg("m_MailID = " + tempMailData.m_MailID + ",m_MailTypeID = " + tempMailData.m_MailTypeID + ",m_Time = " + tempMailData.m_Time.ToString("yyyy/MM/dd HH:mm:ss"));
                PlayerControl.CurrentControl.PlayerData.m_MailDataList.Add(tempMailData);
            }
        }
    }

    /// <summary>
    /// Maps the mail collection result code to a fixed MailBoxUI message. Only 0 passes true, and
    /// codes above 8 show nothing.
    /// </summary>
    void Protocol_DragonMail_3()
    {
        byte nResult = this.PlayerPacket.DecodeUInt8();
        switch (nResult)
        {
            case 0:
                CommonFunction.DebugMsg(string.Format("S：8-3.成功"));
                UIStation.Class<MailBoxUI>().ShowMsg("領取成功", true);
                break;

            case 1:
                CommonFunction.DebugMsg(string.Format("S：8-3.系統流水號錯誤"));
                UIStation.Class<MailBoxUI>().ShowMsg("系統流水號錯誤", false);
                break;

            case 2:
                CommonFunction.DebugMsg(string.Format("S：8-3.訊息已送出"));
                UIStation.Class<MailBoxUI>().ShowMsg("訊息已送出", false);
                break;

            case 3:
                CommonFunction.DebugMsg(string.Format("S：8-3.已達金幣上限"));
                UIStation.Class<MailBoxUI>().ShowMsg("已達金幣上限", false);
                break;

            case 4:
                CommonFunction.DebugMsg(string.Format("S：8-3.友情值已達上限"));
                UIStation.Class<MailBoxUI>().ShowMsg("友情值已達上限", false);
                break;

            case 5:
                CommonFunction.DebugMsg(string.Format("S：8-3.行動力值已達上限"));
                UIStation.Class<MailBoxUI>().ShowMsg("行動力值已達上限", false);
                break;

            case 6:
                CommonFunction.DebugMsg(string.Format("S：8-3.卡片資料有誤"));
                UIStation.Class<MailBoxUI>().ShowMsg("卡片資料有誤", false);
                break;

            case 7:
                CommonFunction.DebugMsg(string.Format("S：8-3.金流伺服器斷線中,稍後再試"));
                UIStation.Class<MailBoxUI>().ShowMsg("金流伺服器斷線中,稍後再試", false);
                break;

			case 8:
				CommonFunction.DebugMsg(string.Format("S：8-3.鑽石已達上限"));
				UIStation.Class<MailBoxUI>().ShowMsg("鑽石已達上限", false);
				break;
        }
    }
    #endregion

    #region - 知識龍 : 挑戰關卡 -
    /// <summary>
    /// Stage challenge result plus opponent details, stored on the shared Stage object. Any earlier
    /// fight result screen is closed before the versus scene starts.
    /// </summary>
    void Protocol_FenvoTec_Fight_1()
    {
        CommonFunction.DebugMsg("S:9-1");

        Stage stage = CommonObject<Stage>.Object;

        stage.Result = this.PlayerPacket.DecodeUInt8();
        stage.EnemyFBID = this.PlayerPacket.DecodeString();
        stage.EnemyFBName = this.PlayerPacket.DecodeString();
        stage.EnemyTitleID = this.PlayerPacket.DecodeUInt16();
        stage.MaxTotalScore = this.PlayerPacket.DecodeUInt32();
        stage.EnemyLevelPicID = this.PlayerPacket.DecodeUInt16();

        CommonFunction.DebugMsg(string.Format("S:9-1.挑戰關卡結果={0}  FBID={1}  FB名稱={2}  稱號={3}  分數最大值={4}  學歷頭圖={5}", stage.Result, stage.EnemyFBID, stage.EnemyFBName, stage.EnemyTitleID, stage.MaxTotalScore, stage.EnemyLevelPicID));

        CommonObject<Fight>.Object.CloseResult();

        stage.StartVersus();
        stage.ShowMessage();
    }
    /// <summary>
    /// Question for a fight round. Times arrive in milliseconds and are stored as seconds; for
    /// example, 2500 becomes 2.5f.
    /// </summary>
    void Protocol_FenvoTec_Fight_2()
    {
        CommonFunction.DebugMsg("S:9-2");
        Fight fight = CommonObject<Fight>.Object;

        fight.QuestionClass = this.PlayerPacket.DecodeUInt8();
        fight.QuestionNumber = this.PlayerPacket.DecodeUInt8();
        // The four strings fill Question[0] to Question[3]; the log labels them as the question
        // text followed by A, B and C.
        fight.Question[0] = this.PlayerPacket.DecodeString();
        fight.Question[1] = this.PlayerPacket.DecodeString();
        fight.Question[2] = this.PlayerPacket.DecodeString();
        fight.Question[3] = this.PlayerPacket.DecodeString();
        fight.EnemySpendSecond = this.PlayerPacket.DecodeUInt32() / 1000.0f;
        fight.EnemyObtainScore = this.PlayerPacket.DecodeUInt16();
        fight.EnemyProvokeID = this.PlayerPacket.DecodeUInt16();
        // No provoke time is sent with a question, so the previous value is reset to 0.
        fight.EnemyProvokeTime = 0;
        // Any non-zero byte means the opponent is offline.
        fight.EnemyIsOfflined = this.PlayerPacket.DecodeUInt8() > 0;
        fight.CompanyID = this.PlayerPacket.DecodeUInt8();

        CommonFunction.DebugMsg(string.Format("S:9-2.挑戰關卡開始出題  題目分類={0}  題號={1}  題目={2}  A={3}  B={4}  C={5}  對手耗時={6}秒  對手得分={7}  嗆聲編號={8}  對手是否離線={9}", fight.QuestionClass, fight.QuestionNumber, fight.Question[0], fight.Question[1], fight.Question[2], fight.Question[3], fight.EnemySpendSecond, fight.EnemyObtainScore, fight.EnemyProvokeID, fight.EnemyIsOfflined));
        fight.StartQuestion();
    }
    /// <summary>
    /// Round result; a first byte of 0 means the player answered correctly.
    /// </summary>
    void Protocol_FenvoTec_Fight_3()
    {
        CommonFunction.DebugMsg("S:9-3");
        Fight fight = CommonObject<Fight>.Object;

        fight.PlayerIsCorrect = this.PlayerPacket.DecodeUInt8() == 0;
        fight.CorrectAnswer = this.PlayerPacket.DecodeUInt8();
        fight.PlayerObtainScore = this.PlayerPacket.DecodeUInt16();
        fight.EnemyAnswer = this.PlayerPacket.DecodeUInt8();

        CommonFunction.DebugMsg(string.Format("S:9-3.回答結果  玩家是否答對={0}  正確答案={1}  得分={2}  對手回答={3}", fight.PlayerIsCorrect, fight.CorrectAnswer, fight.PlayerObtainScore, fight.EnemyAnswer));
        fight.AnswerResult();
    }
    /// <summary>
    /// Settlement. Gold is sent as a direction byte followed by a signed 64-bit value, and a
    /// non-zero direction flips the sign. For example, direction 1 with 300 gives -300.
    /// </summary>
    void Protocol_FenvoTec_Fight_4()
    {
        CommonFunction.DebugMsg("S:9-4");
        Fight fight = CommonObject<Fight>.Object;

        fight.CorrectHits = this.PlayerPacket.DecodeUInt8();
        sbyte tempDirect = 1;
        if (this.PlayerPacket.DecodeUInt8() != 0)
            tempDirect = -1;
        fight.PlayerObtainGold = tempDirect * this.PlayerPacket.DecodeInt64();
        fight.PlayerObtainExp = this.PlayerPacket.DecodeUInt32();
        // The crash and play-again flags are true only for exactly 1.
        fight.PlayerIsCrash = this.PlayerPacket.DecodeUInt8() == 1;
        fight.EnemyIsPlayAgain = this.PlayerPacket.DecodeUInt8() == 1;
        fight.EnemyWaitSecond = this.PlayerPacket.DecodeUInt32() / 1000.0f;
        fight.EnemyProvokeID = this.PlayerPacket.DecodeUInt16();
        fight.EnemyProvokeTime = this.PlayerPacket.DecodeUInt32() / 1000.0f;
        fight.EnemyIsCrash = this.PlayerPacket.DecodeUInt8() == 1;

        CommonFunction.DebugMsg(string.Format("S:9-4.成績結算  連續答對題數={0}  金幣={1}  經驗={2}  玩家是否破產={3}  對手是否再玩一場={4}  對手等待時間={5}秒  對手嗆聲編號={6}  對手挑釁時間={7}秒  對手是否破產={8}", fight.CorrectHits, fight.PlayerObtainGold, fight.PlayerObtainExp, fight.PlayerIsCrash, fight.EnemyIsPlayAgain, fight.EnemyWaitSecond, fight.EnemyProvokeID, fight.EnemyProvokeTime, fight.EnemyIsCrash));
        // The fight closes first; the result screen is then queued on OrderedInvoke to run in
        // turn.
        fight.CloseFight();
        CommonObject<OrderedInvoke>.Object.Add(fight.EnterResult);
    }
    /// <summary>
    /// Confirms a stage challenge; updates only Stage.Result and shows its message again.
    /// </summary>
    void Protocol_FenvoTec_Fight_6()
    {
        CommonFunction.DebugMsg("S:9-6");
        Stage stage = CommonObject<Stage>.Object;

        stage.Result = this.PlayerPacket.DecodeUInt8();

        CommonFunction.DebugMsg(string.Format("S:9-6.確定挑戰關卡結果：{0}", stage.Result));
        stage.ShowMessage();
    }
    #endregion

    #region - 技能系統 -

    /// <summary>
    /// Skill list from 3-3 kind 3. It holds a byte count, that many 16-bit skill ids, then the
    /// upgrading skill id and its remaining seconds, all handed to SetSkillData together.
    /// </summary>
    void Protocol_RcvSkillData()
    {
        SkillRcvData skill = new SkillRcvData();
        byte count = PlayerPacket.DecodeUInt8();
        // A count of 0 gives an empty array, but the two upgrading fields are still read after it.
        skill.SkillIDs = new ushort[count];
        for (int i = 0; i < count; ++i)
        {
            skill.SkillIDs[i] = PlayerPacket.DecodeUInt16();
        }
        skill.UpgradingSkillID = PlayerPacket.DecodeUInt16();
        skill.UpgradingSkillSeconds = PlayerPacket.DecodeUInt32();

        PlayerControl.CurrentControl.PlayerData.m_Skill.SetSkillData(skill);
    }

    /// <summary>
    /// Learn or upgrade request result. All three fields are always decoded. Only on 0 is the
    /// upgrading skill recorded and the skill screen swapped for the main menu; the log line is
    /// written for every result.
    /// </summary>
    void Protocol_FenvoTec_Skill_1()
    {
        byte result = PlayerPacket.DecodeUInt8();
        ushort skillID = PlayerPacket.DecodeUInt16();
        uint seconds = PlayerPacket.DecodeUInt32();

        if( result == 0)
        {
            //成功升級或學習
            PlayerControl.CurrentControl.PlayerData.m_Skill.SetUpgradingSkill(skillID, seconds);
            //可以離開了
            UIStation.Class<SkillUI>().Hide();
            UIStation.Class<MainMenuUI>().Show();

        }
        CommonFunction.DebugMsg(string.Format("S:10-1.升級或學習新技能結果={0} 技能編號={1} 升級時間秒={2}", result, skillID, seconds));
    }

    /// <summary>
    /// Upgrade finished. On success, afterID replaces beforeID and SkillUI is shown.
    /// </summary>
    void Protocol_FenvoTec_Skill_2()
    {
        byte result = PlayerPacket.DecodeUInt8(); 
        ushort beforeID = PlayerPacket.DecodeUInt16();  //原技能ID
        ushort afterID = PlayerPacket.DecodeUInt16(); //新技能ID

        if(result == 0)
        {
            PlayerControl.CurrentControl.PlayerData.m_Skill.UpdateSkill(afterID, beforeID, false);
            UIStation.Class<SkillUI>().Show();
        }
        CommonFunction.DebugMsg(string.Format("S:10-2.某技能完成升級結果={0} 原技能ID={1} 新技能ID={2}", result, beforeID, afterID));
    }

    /// <summary>
    /// Instant completion. The skill swap matches 10-2, but an existing SkillUI is refreshed in
    /// place, and one that does not exist yet is shown.
    /// </summary>
    void Protocol_FenvoTec_Skill_3()
    {
        byte result = PlayerPacket.DecodeUInt8(); //0 成功 1失敗
        ushort beforeID = PlayerPacket.DecodeUInt16(); //原技能ID
        ushort afterID = PlayerPacket.DecodeUInt16();  //新技能ID

        if (result == 0)
        {
            PlayerControl.CurrentControl.PlayerData.m_Skill.UpdateSkill(afterID, beforeID, false);

            if (UIStation.Exist<SkillUI>())
                UIStation.Class<SkillUI>().UpdateData(true);
            else
                UIStation.Class<SkillUI>().Show();
        }
        CommonFunction.DebugMsg(string.Format("S:10-3.快速完成某技能結果={0} 原技能ID={1} 新技能ID={2}", result, beforeID, afterID));
    }

    /// <summary>
    /// Adds or removes a skill. Type 1 adds skillID with 0 as the replaced id; type 2 removes it
    /// with 0 as the new id. An existing SkillUI refreshes whatever the type.
    /// </summary>
    void Protocol_FenvoTec_Skill_4()
    {
        byte receiveType = PlayerPacket.DecodeUInt8();  //1新增 2刪除
        ushort skillID = PlayerPacket.DecodeUInt16();

        switch (receiveType)
        {
            case 1:
                PlayerControl.CurrentControl.PlayerData.m_Skill.UpdateSkill(skillID, 0, true);
                CommonFunction.DebugMsg(string.Format("S:10-4.巨神兵用新增技能編號：{0}", skillID));

                break;
            case 2:
                PlayerControl.CurrentControl.PlayerData.m_Skill.UpdateSkill(0, skillID, true);
                CommonFunction.DebugMsg(string.Format("S:10-4.巨神兵用刪除技能編號：{0}", skillID));
                break;
        }
        if (UIStation.Exist<SkillUI>())
            UIStation.Class<SkillUI>().UpdateData(false);
    }
    #endregion

    #region - 排行榜 -
    /// <summary>
    /// Friend ranking, with the player's own row read first. The list is cleared before filling, so
    /// it holds only this message's entries; afterwards RankingUI is shown and MainMenuUI hidden.
    /// </summary>
    void Protocol_FenvoTec_Ranking_1()
    {
        Debug.Log("Protocol_FenvoTec_Ranking_1");
        PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
        playerData.m_MyRankInfo.mMyFBRankNo = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mLevel = this.PlayerPacket.DecodeUInt16();
        playerData.m_MyRankInfo.mAnswer = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mSpendTime = this.PlayerPacket.DecodeUInt32();

        playerData.m_FBRanking.Clear();
        byte tempCount = this.PlayerPacket.DecodeUInt8();
        Debug.Log("_Count = " + tempCount);
        // The byte counter cannot overflow because tempCount is also a byte, so the loop runs at
        // most 255 times.
        for (byte i = 0; i < tempCount; ++i)
        {
            // Entries in this list carry a level but no name, unlike the other three rankings.
            RankingInfo tempRankingInfo = new RankingInfo();
            tempRankingInfo.mRankNo = this.PlayerPacket.DecodeUInt8();
            tempRankingInfo.mFBID = this.PlayerPacket.DecodeString();
            tempRankingInfo.mHeadIcon = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mTitleNameID = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mLevel = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mAnswer = this.PlayerPacket.DecodeUInt32();
            tempRankingInfo.mSpendTime = this.PlayerPacket.DecodeUInt32();

            playerData.m_FBRanking.Add(tempRankingInfo);
        }


        UIStation.Class<RankingUI>().Show();
        UIStation.Class<MainMenuUI>().Hide();


    }

    /// <summary>
    /// Answer ranking. It uses the same clear-and-fill as 11-1, with a name and win rate per entry.
    /// RankingUI is refreshed only when it is visible on the Answer tab.
    /// </summary>
    void Protocol_FenvoTec_Ranking_2()
    {
        PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
        playerData.m_MyRankInfo.mMyAnswerRankNo = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mAnswer = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

        playerData.m_AnswerRanking.Clear();
        byte tempCount = this.PlayerPacket.DecodeUInt8();
        for (byte i = 0; i < tempCount; ++i)
        {
            RankingInfo tempRankingInfo = new RankingInfo();
            tempRankingInfo.mRankNo = this.PlayerPacket.DecodeUInt8();
            tempRankingInfo.mFBID = this.PlayerPacket.DecodeString();
            tempRankingInfo.mHeadIcon = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mName = this.PlayerPacket.DecodeString();
            tempRankingInfo.mTitleNameID = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mAnswer = this.PlayerPacket.DecodeUInt32();
            tempRankingInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

            playerData.m_AnswerRanking.Add(tempRankingInfo);
        }
        if (UIStation.Class<RankingUI>().Visible)
            if (UIStation.Class<RankingUI>().mUIScript.m_NowRankType == eRankType.Answer)
                UIStation.Class<RankingUI>().UpdateNowRank();

    }

    /// <summary>
    /// Level ranking. Entries carry both name and level, and the refresh runs only when RankingUI
    /// is visible on the Level tab.
    /// </summary>
    void Protocol_FenvoTec_Ranking_3()
    {
        PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
        playerData.m_MyRankInfo.mMyLevelRankNo = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mLevel = this.PlayerPacket.DecodeUInt16();
        playerData.m_MyRankInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

        playerData.m_LevelRanking.Clear();
        byte tempCount = this.PlayerPacket.DecodeUInt8();
        for (byte i = 0; i < tempCount; ++i)
        {
            RankingInfo tempRankingInfo = new RankingInfo();
            tempRankingInfo.mRankNo = this.PlayerPacket.DecodeUInt8();
            tempRankingInfo.mFBID = this.PlayerPacket.DecodeString();
            tempRankingInfo.mHeadIcon = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mName = this.PlayerPacket.DecodeString();
            tempRankingInfo.mTitleNameID = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mLevel = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

            playerData.m_LevelRanking.Add(tempRankingInfo);
        }

        if (UIStation.Class<RankingUI>().Visible)
            if (UIStation.Class<RankingUI>().mUIScript.m_NowRankType == eRankType.Level)
                UIStation.Class<RankingUI>().UpdateNowRank();
    }

    /// <summary>
    /// Coin ranking. Coin totals are 64-bit both in the player's own row and in each entry, and the
    /// refresh runs only on the Coin tab.
    /// </summary>
    void Protocol_FenvoTec_Ranking_4()
    {
        PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
        playerData.m_MyRankInfo.mMyCoinRankNo = this.PlayerPacket.DecodeUInt32();
        playerData.m_MyRankInfo.mCoinNum = this.PlayerPacket.DecodeUInt64();
        playerData.m_MyRankInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

        playerData.m_CoinRanking.Clear();
        byte tempCount = this.PlayerPacket.DecodeUInt8();
        for (byte i = 0; i < tempCount; ++i)
        {
            RankingInfo tempRankingInfo = new RankingInfo();
            tempRankingInfo.mRankNo = this.PlayerPacket.DecodeUInt8();
            tempRankingInfo.mFBID = this.PlayerPacket.DecodeString();
            tempRankingInfo.mHeadIcon = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mName = this.PlayerPacket.DecodeString();
            tempRankingInfo.mTitleNameID = this.PlayerPacket.DecodeUInt16();
            tempRankingInfo.mCoinNum = this.PlayerPacket.DecodeUInt64();
            tempRankingInfo.mWinRate = this.PlayerPacket.DecodeUInt32();

            playerData.m_CoinRanking.Add(tempRankingInfo);
        }
        if (UIStation.Class<RankingUI>().Visible)
            if (UIStation.Class<RankingUI>().mUIScript.m_NowRankType == eRankType.Coin)
                UIStation.Class<RankingUI>().UpdateNowRank();
    }
    #endregion
}
