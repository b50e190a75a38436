/*
 * Holds the client's player-control component: it owns the game-server socket and pumps it each
 * frame, keeps a locally ticking server clock, persists audio options, drives the login screen
 * sequence and builds outgoing requests. InitControl attaches the component and a fresh
 * ProtocolDecoder to a parent object and exposes it through CurrentControl, so the static helpers
 * depend on it having run first. Each request encodes its fields into the socket's shared
 * PlayerPacket in wire order, then SendToServer tags them with a main and sub kind. Login also
 * starts a timed wait that disconnects if the server stays silent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs an item id with a count; both start at zero.
/// </summary>
public class ItemType
{
    public ushort ItemID = 0;
    public ushort Count = 0;
}

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Seconds WaitServerRespondedInLogin waits for a login reply before it disconnects.
    /// </summary>
    private const float SERVER_RESPOND_TIME = 20;
    /// <summary>
    /// Fraction of a second not yet added to _serverTime; LateUpdate moves whole seconds out of it.
    /// </summary>
    private float _lastUpdateTime = 0;
    /// <summary>
    /// Set by InitControl(GameObject) and reused by the parameterless InitControl, which needs it
    /// to be set already.
    /// </summary>
    private static GameObject _parentGameObject;
    private static PlayerControl _currentControl;

    public bool FightLightEffect = true;
    public float GlobalRimLightWidth = 1f;

	public OptionSetting m_OptionSetting;
    public PlayerData PlayerData = new PlayerData();
    private R_GameTime _gameTime = new R_GameTime();
    private PlayerSocket _Socket;
    private System.Text.StringBuilder _rcvContent = new System.Text.StringBuilder();
    private System.Text.StringBuilder _sendContent = new System.Text.StringBuilder();
    private DateTime _serverTime;
    public bool TestMsg;
    public bool NeverLoginSuccessfully = true;

    // The login name for testing new users.
    public string TestName = string.Empty;

    // Tmp string for some usage.
    public string TmpRoleName = string.Empty;
    private NETWORK_DISCONNECT _disconnectRes;
    private bool _isLogining = false;
    private bool _isServerResponded = false;

    private Heartbeat _heartbeatState = new Heartbeat();
    public List<RecordEffect> mEffectList = new List<RecordEffect>();

    // Dependency check for HomeUI.
    private List<ILoginDependency> _loginDependencies = new List<ILoginDependency>();

    /// <summary>
    /// Logs when the control is missing but still returns null, so callers must check the result
    /// themselves.
    /// </summary>
    public static PlayerControl CurrentControl {
        get {
            if (_currentControl == null) {
                // Not good to use DebugMsg before since PlayerControl can't be NULL.
                CommonFunction.DebugMsg("Accessing PlayerControl`s CurrentControl is null.");
            }
            return _currentControl;
        }
    }

    /// <summary>
    /// Stores the parent first so that later calls to the parameterless overload know where to
    /// attach the component.
    /// </summary>
    public static void InitControl(GameObject parent) {
        _parentGameObject = parent;
        InitControl();
    }

    /// <summary>
    /// Replaces any existing control: DestroyImmediate runs the old instance's OnDestroy at once,
    /// which saves options and disconnects its socket. AddComponent then runs Awake, so the new
    /// socket exists before this method returns. The ProtocolDecoder is swapped the same way, and
    /// the audio switches are applied from the freshly loaded OptionSetting.
    /// </summary>
    public static void InitControl() {
        // remove component if exist
        if (_currentControl) {
            DestroyImmediate(_currentControl);
        }

        _currentControl = _parentGameObject.AddComponent<PlayerControl>();
        // remove component if exist
        ProtocolDecoder decoder = _parentGameObject.GetComponent<ProtocolDecoder>();
        if (decoder) {
            DestroyImmediate(decoder);
        }
        _parentGameObject.AddComponent<ProtocolDecoder>();

        _currentControl.m_OptionSetting = new OptionSetting();
        AudioClipManager.Instance.SwitchMusic(_currentControl.m_OptionSetting.m_BGMSwitch);
        AudioClipManager.Instance.SwitchSoundEffect(_currentControl.m_OptionSetting.m_SESwitch);
    }

    public R_GameTime GameTime {
        get { return _gameTime; }
        set { _gameTime = value; }
    }

    /// <summary>
    /// 目前與伺服器的時間
    /// </summary>
    /// <value>The server time.</value>
    public DateTime ServerTime {
        get { return _serverTime; }
        set { _serverTime = value; }
    }

    /// <summary>
    /// Reads the socket directly, so this needs Awake to have run.
    /// </summary>
    public bool IsStopProtocolSending {
        get { return _Socket.IsStopProtocolSending; }
        set { _Socket.IsStopProtocolSending = value; }
    }

    /// <summary>
    /// 最近的斷線原因
    /// </summary>
    /// <value>The disconnect res.</value>
    public NETWORK_DISCONNECT DisconnectRes {
        get { return _disconnectRes; }
        set { _disconnectRes = value; }
    }

    /// <summary>
    /// 登入流程是否進行當中
    /// </summary>
    public bool IsLogining {
        get { return _isLogining; }
        set { _isLogining = value; }
    }

    public PlayerPacket PlayerPacket {
        get;
        set;
    }

    /// <summary>
    /// Sent as a single byte by SendLoginOffline.
    /// </summary>
    public enum GameExitType
    {
        Normal = 0x19,  // 未登入返回首頁，直接離開
        InBattle = 0x22, // 進入戰鬥，導致斷線
        HomeButton = 0x43,  // 按下home button進入離開遊戲動畫
    }

    /// <summary>
    /// Wires the socket error callbacks and takes the socket's packet as PlayerPacket, so every
    /// Send_ method encodes into the buffer that the socket itself sends.
    /// </summary>
    private void Awake() {
        _Socket = new PlayerSocket(8936, 5f);       // 5秒timeout。如果5秒內沒有成功建立連線，就視為無法連上。這樣防止玩家一直持續等。
        _Socket.OnConnectError = CallbackConnectError;
        _Socket.OnSendError = OnSendError;

        PlayerPacket = _Socket.GetPacket();
    }

    #region 網路相關
    /// <summary>
    /// 當連線錯誤時，如果是
    /// </summary>
    private void CallbackConnectError(System.Net.Sockets.SocketError e)
    {
        // 無網路時
        if (e != System.Net.Sockets.SocketError.Success)
        {
            if (LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible)
            {
                LoginUI.ObjectInstance.ShowLoginMask(false);
            }
        }
    }

    /// <summary>
    /// Only a Shutdown error is recorded, as a flag on the heartbeat state; other send errors are
    /// ignored here.
    /// </summary>
    private void OnSendError(System.Net.Sockets.SocketError e)
    {
        if (e == System.Net.Sockets.SocketError.Shutdown)
        {
            _heartbeatState.IsSocketShutdown = true;
        }
    }

    /// <summary>
    /// Per frame: the heartbeat updates first, then queued messages are sent unless sending is
    /// stopped, and the socket is serviced either way.
    /// </summary>
    private void Update() {
        _heartbeatState.Update();
        
        // 送信動作，模擬每幀送一次封包。放在FixedUpdate會在10秒後，整組Send Buffer受阻，導致Loading-Disconnect狀況
        if (_Socket != null && !IsStopProtocolSending && _Socket != null)
        {
            _Socket.UpdateMessage();
        }
        _Socket.UpdateSocket();
    }

	/// <summary>
	/// Runs only once a server time has been set (nonzero ticks). The check happens before this
	/// frame's delta is added, so a second is applied one frame late. Example: with 1.3
	/// accumulated, t = 1, the server time moves forward one second and 0.3 is kept.
	/// </summary>
	void LateUpdate () {
		if (_serverTime.Ticks > 0) {
            if (_lastUpdateTime >= 1) {
				byte t = (byte)_lastUpdateTime;			
				_serverTime = _serverTime.AddSeconds(t);
				_lastUpdateTime -= t;
			}
			_lastUpdateTime += Time.deltaTime;
		}
	}

    void OnGUI()
    {
        _heartbeatState.OnGUI();
    }

    /// <summary>
    /// Stops this component's pooled coroutines, such as the login wait, saves the options,
    /// disconnects a live socket, and then empties and drops both string builders.
    /// </summary>
    private void OnDestroy() {
        CoroutinePool.Instance.StopAllCoroutineEx(this);

        m_OptionSetting.SaveSetting();

        if (_Socket != null && _Socket.IsConnected)
        {
            _Socket.DoDisconnect();
        }
        _Socket = null;
        if (_rcvContent != null)
        {
            _rcvContent.Remove(0, _rcvContent.Length);
        }
        _rcvContent = null;
        if (_sendContent != null)
        {
            _sendContent.Remove(0, _sendContent.Length);
        }
        _sendContent = null;
    }
    #endregion

    #region 設備狀態
    /// <summary>
    /// 獲得顯示称號 事件
    /// </summary>
    /// <returns></returns>
    public GameObject GetTitleNameEffectObj(string iName) {
        if (mEffectList.Exists(Item => Item.mEffectName == iName)) {
            return mEffectList.Find(Item => Item.mEffectName == iName).mEffectObj;
        } else {

            RecordEffect r = new RecordEffect();
            r.mEffectName = iName;
            r.mEffectObj = Resources.LoadAssetAtPath("Assets/_ART/Effect/Effect_Title/" + iName + ".prefab", typeof(GameObject)) as GameObject;
            mEffectList.Add(r);
            return r.mEffectObj;
        }
    }
    #endregion


    #region 狀態標籤
    /// <summary>
    /// These static helpers forward to the current control's PlayerData, so InitControl must have
    /// run before any of them is called.
    /// </summary>
    public static bool GetStateSign(int iSignID)
    {
        return _currentControl.PlayerData.StaticSign.HasSign(iSignID);
    }

    public static void UpdateStateSign(ushort iIndex, byte iValue)
    {
        _currentControl.PlayerData.StaticSign.Update(iIndex, iValue);
    }

    public static ushort GetStateSignCount(int iSignID)
    {
        return _currentControl.PlayerData.StaticSignCount.GetCount(iSignID);
    }

    public static void UpdateStateSignCount(ushort iIndex, ushort iValue)
    {
        _currentControl.PlayerData.StaticSignCount.Update(iIndex, iValue);
    }
    #endregion

    #region GameServer相關設置

    public bool IsGameServerConnected {
        // Returns false when there is no socket instead of failing.
        get { return (_Socket == null) ? false : _Socket.IsConnected; }
    }

    public bool IsGameServer_ConnectTimeout
    {
        get { return _Socket.IsConnectTimeout; }
    }

    public PlayerSocket Network {
        get { return _Socket; }
    }

    public Heartbeat HeartbeatState {
        get { return _heartbeatState; }
    }

    /// <summary>
    /// 更改連線資訊
    /// </summary>
    /// <param name="ip">IP.</param>
    public void ChangeGameServerConfig(string ip)
    {
        Client.GameServerIP = ip;

        if (_Socket != null)
        {
            _Socket.ChangeConnectIP(ip);
            _heartbeatState.ConnectIP = ip;
        }
    }
    #endregion

    /// <summary>
    /// 回覆玩家資訊
    /// </summary>
    /// <param name="DoStr">自訂名稱Str.</param>
    /// <param name="ReplaceStrs"># 自訂名稱Str vs 替換Str.</param>
    public string DoReplace(string DoStr, List<ReplactStringType> ReplaceStrs)
    {
        string Result = DoStr;
        int Length = ReplaceStrs.Count;

        if (Length == 0)
            return DoStr;

        for (int i = 0; i < ReplaceStrs.Count; i++)
        {
            switch (ReplaceStrs[i].Type)
            {
                case "AD":
                case "AE":
                case "AF":
                case "AG":
                    break;
                case "AJ":
                case "AK":
                    break;
                case "AM":
                case "AN":
                case "AO":
                case "AR":
                    break;
                case "AU":
                case "AV":
                case "AW":
                case "AZ":
                    break;
                case "BC":
                    break;
                case "C":
                    break;
                case "I":
                    Result = Result.Replace("%I", TmpRoleName);
                    TmpRoleName = string.Empty;
                    break;
                case "XX":
                    break;
                default:
                    break;
            }
        }
        return Result;
    }
    #region 登入相關
    /// <summary>
    /// Audio and filter switches kept in PlayerPrefs as 1/0 ints; a missing key reads as true.
    /// OnDestroy saves them.
    /// </summary>
    public class OptionSetting {
		public bool m_BGMSwitch;
		public bool m_SESwitch;
		public bool m_FilthySwitch;
		
		public OptionSetting() {
			m_BGMSwitch = PlayerPrefs.HasKey("BGMSwitch") ? Convert.ToBoolean(PlayerPrefs.GetInt("BGMSwitch")) : true;
			m_SESwitch = PlayerPrefs.HasKey("SESwitch") ? Convert.ToBoolean(PlayerPrefs.GetInt("SESwitch")) : true;
			m_FilthySwitch = PlayerPrefs.HasKey("FilthySwitch") ? Convert.ToBoolean(PlayerPrefs.GetInt("FilthySwitch")) : true;
        }
		
		public void SaveSetting() {
			PlayerPrefs.SetInt("BGMSwitch", m_BGMSwitch ? 1 : 0);
			PlayerPrefs.SetInt("SESwitch", m_SESwitch ? 1 : 0);
			PlayerPrefs.SetInt("FilthySwitch", m_FilthySwitch ? 1 : 0);
        }
	}
    /// <summary>
    /// 開始與服務器做連線
    /// </summary>
    public void OpenConnection()
    {
        // 確認當前狀態處於，沒有任何連線中
        if (ClientTask.Instance != null && ClientTask.Instance.IsState(ClientState.ConnectNone))
        {
            if (Network == null)
            {
                CommonFunction.DebugMsg("Network not ready. connection failed.");
                return;
            }

            Network.TryConnect();
        }
    }

    /// <summary>
    /// The reconnect dialog is skipped only when the recorded reason is BACK_SERVERLIST; the socket
    /// is disconnected in every case.
    /// </summary>
    public void Disconnect()
    {
        if (_disconnectRes != NETWORK_DISCONNECT.BACK_SERVERLIST)
        {
            ShowReconnectDialog();
        }
        _Socket.DoDisconnect();
    }

    public void ShowReconnectDialog()
    {
        LoginUI.ShowDisconnectDialog("連線中斷，遊戲將關閉");
    }

    /// <summary>
    /// Hides ChamberUI if it is open, then hands the screen sequence to
    /// CoroutineWaitLoginRequirements.
    /// </summary>
    public void GotoServerSelect() {
        if (UIStation.Exist<ChamberUI>()) {
            UIStation.Class<ChamberUI>().Hide();
        }

        // 按照現在的流程，這個應該不會有問題，再防一遍
        CoroutinePool.Instance.StartCoroutineEx(CoroutineWaitLoginRequirements);
    }

    /// <summary>
    /// Uses &amp;= rather than an early return, so every dependency's flag is read. With no
    /// dependencies registered, ResourceDownloader alone decides the result.
    /// </summary>
    public bool IsLoginDataReady {
        get {
            //檢查是否所有依賴值都已經下載OK
            bool allReady = true;
            foreach (ILoginDependency dependency in _loginDependencies) {
                allReady &= dependency.IsLoginDataReady;
            }
            //檢查廣告圖片和GameTable是否下載OK
            allReady &= ResourceDownloader.Instance.IsDone;
			
			return allReady;
		}
    }

    /// <summary>
    /// Each stage polls once per frame. It waits for login data, shows CommonUI and waits until it
    /// is ready, waits for the game tables, then shows the background and waits for it. Only after
    /// all of this does it clear every UI and show LoginUI, so the steps must keep this order.
    /// </summary>
    IEnumerator CoroutineWaitLoginRequirements() {
        while(!IsLoginDataReady)
		{
			yield return null;
        }

        // 確認下載完成後，讀取CommonUI。Loading也會跟著顯示，
        UIStation.Class<CommonUI>().Show();
        while(!UIStation.Class<CommonUI>().IsReady) {
            yield return null;
        }

        // 等到WWW.Text下達顯示Loding訊息之後，再開始讀取Table，
        // 不然Loading Text顯示會發生錯誤。
        while(!GameTableLoader.Instance.IsFinished) {
            yield return null;
        }

        // 等Table讀取完成後，才開始讀取背景，保持整張背景同時出現
        UIStation.Class<BackGroundUI>().Show();
        while(!UIStation.Class<BackGroundUI>().IsReady) {
            yield return null;
        }

        UIStation.Instance.HideAllUI();
        UIStation.Class<LoginUI>().Show();
    }

    public void GotoLiveChamberOrKnowledgeQuiz() {
        if (Login.Instance.IsOpenLive) {
            UIStation.Class<ChamberUI>().Show();
        } else {
            UIStation.Class<SimulateUI>().Show();
        }
    }

    public void GotoCreateCharacter() {
        if (UIStation.Exist<LoginUI>()) {
            UIStation.Class<LoginUI>().Hide();
        }

        if (UIStation.Exist<ChamberUI>()) {
            UIStation.Class<ChamberUI>().Hide();
        }

        UIStation.Class<CreateUI>().Show();
    }

    /// <summary>
    /// 登入過程是否已經接受到伺服器的回復
    /// </summary>
    /// <value><c>true</c> if this instance is server responded; otherwise, <c>false</c>.</value>
    public bool IsServerResponded
    {
        get { return _isServerResponded; }
        set { _isServerResponded = value; }
    }

    public bool IsNetworkConnected
    {
        get { return _Socket.IsConnected; }
    }

    /// <summary>
    /// Fires once, SERVER_RESPOND_TIME seconds after the login is sent. It disconnects only if no
    /// response was flagged and the socket is still connected.
    /// </summary>
    IEnumerator WaitServerRespondedInLogin()
	{
        yield return new WaitForSeconds(SERVER_RESPOND_TIME);
		
		
        if (!_isServerResponded && _Socket.IsConnected)
		{
			Disconnect();
        }
    }
	
	/// <summary>
	/// 基本發送動作
	/// </summary>
	public void SendToServer(byte mainKind, byte subKind)
    {
		_Socket.SendToServer(mainKind, subKind);
	}

    /// <summary>
    /// Wire order: login way, the fixed byte 218, account type, account, password, platform id, FB
    /// user name, then the device IMEI (an empty string when installState is 0) and installState.
    /// After sending, the response flag is cleared, the ServerConnect loading screen is shown if it
    /// is not already up, and the response timer starts.
    /// </summary>
    public void SendLogin(string vAccount, string vPassword, LOGIN_WAY vLoginWay)
    {
        PlayerPacket.EncodeUInt8((byte)vLoginWay);
        PlayerPacket.EncodeUInt8(218);

        PlayerPacket.EncodeUInt8((byte)Login.Instance.LoginAccountType);
        PlayerPacket.EncodeString(vAccount);
        PlayerPacket.EncodeString(vPassword);
        int ftpCode = AppSettings.GetFtpPlatformID();
        byte installState = Login.Instance.InstallState;
        PlayerPacket.EncodeUInt32((UInt32)ftpCode);
        PlayerPacket.EncodeString(FBController.Instance.UserName);
        if (installState == 0)
        {
            PlayerPacket.EncodeString(string.Empty);
        }
        else
        {
            PlayerPacket.EncodeString(Client.Instance.DeviceIMEI);
        }
        PlayerPacket.EncodeUInt8(installState);

        SendToServer(1, 1);
        _isServerResponded = false;
        CommonFunction.DebugMsg(string.Format("C:1-1.要求登入, LoginID={0}  登入方式={1}  帳號類型={2}  FTP平台編號={3}  FB名稱={4}  IMEI={5}  廣告下載狀態={6}", vAccount, vLoginWay, Login.Instance.LoginAccountType, ftpCode, FBController.Instance.UserName, Client.Instance.DeviceIMEI, installState));

		if (!Loading.Instance.ContainsKind(LoadingKind.ServerConnect)) {
			Loading.Instance.Show(true, LoadingKind.ServerConnect);	
		}
		
		CoroutinePool.Instance.StartCoroutineEx(WaitServerRespondedInLogin);
	}

    public void SendFailPackets() {
        _Socket.HandleAfterLogin();
    }

    /// <summary>
    /// Fields go out in this order: name, gender, age, phone number, area.
    /// </summary>
    public void SendLoginCreateRole(string name, byte gender, byte age, string phoneNumber, byte area)
    {
        PlayerPacket.EncodeString(name);
        PlayerPacket.EncodeUInt8(gender);
        PlayerPacket.EncodeUInt8(age);
        PlayerPacket.EncodeString(phoneNumber);
        PlayerPacket.EncodeUInt8(area);
        SendToServer(1, 2);
        CommonFunction.DebugMsg(string.Format("C:1-2.創造新角色, Name={0}  性別={1}  年齡={2}  電話號碼={3}  居住地區={4}", name, gender,age,phoneNumber,area));
    }
    public void SendLoginAutoCreateRole()
    {
        SendToServer(1, 3);
        CommonFunction.DebugMsg("C:1-3.系統自動創角");
    }

    /// <summary>
    /// The exit reason is encoded as its enum byte value.
    /// </summary>
    public void SendLoginOffline(GameExitType exitType) {
        PlayerPacket.EncodeUInt8((byte)exitType);
        SendToServer(1, 5);
        CommonFunction.DebugMsg(string.Format("玩家離開遊戲+原因: {0}", exitType));
    }

    /// <summary>
    /// 若沒有特別事項請關掉，太耗網路資源軟體
    /// </summary>
	public void Send_Login_6() {
    }

    public void Send_Login_7(string aName)
    {
        PlayerPacket.EncodeString(aName);
        SendToServer(1, 7);
        CommonFunction.DebugMsg(string.Format("C:1-7.查名字是否重複Len, Name(?)={0}", aName));
    }
    public void Send_Login_8()
    {
        CommonFunction.DebugMsg("C:1-8.紅綠燈連線");
        SendToServer(1, 8);
    }
    /// <summary>
    /// Main kind 2 requests each carry one id field; Send_Diamoond2Coin carries two UInt32 values,
    /// diamonds first and then coins.
    /// </summary>
    public void Send_ChangeMask(ushort iMaskID) {
        PlayerPacket.EncodeUInt16(iMaskID);
        SendToServer(2, 9);
    }

    public void Send_ChangeTitleName(ushort iTitleID) {
        PlayerPacket.EncodeUInt16(iTitleID);
        SendToServer(2, 10);
    }

    public void Send_Diamoond2Coin(uint iDiamondNum, uint iCoinNum) {
        Debug.Log("Send_Diamoond2Coin");
        PlayerPacket.EncodeUInt32(iDiamondNum);
        PlayerPacket.EncodeUInt32(iCoinNum);
        SendToServer(2, 11);
    }

    public void Send_ChangeLevelPicID(ushort iLevelPicID) {
        Debug.Log("Send_ChangeLevelPicID");
        PlayerPacket.EncodeUInt16(iLevelPicID);
        SendToServer(2, 12);
    }

    /// <summary>
    /// Sends the entry choice as a single byte.
    /// </summary>
    public void Send_SelectEntryPoint(PlayerEntryType entry) {
        PlayerPacket.EncodeUInt8((byte) entry);
        SendToServer(1, 9);
        CommonFunction.DebugMsg(string.Format("C:1-9.選擇入口 [0.萬萬沒想到 1.女王的教室 ]：{0}", (byte)entry));
    }

    /// <summary>
    /// Sends the current FB user name, which may differ from the one sent at login.
    /// </summary>
    public void Send_MyFBName()
    {
        string myFBName = FBController.Instance.UserName;
        PlayerPacket.EncodeString(myFBName);
        SendToServer(1, 10);
        CommonFunction.DebugMsg(string.Format("C:1-10.補送我的FB名字：{0}", myFBName));
    }

    public void Send_TV_Show_SelectAnswer(byte answer) {
        PlayerPacket.EncodeUInt8(answer);
        SendToServer(4, 5);
        CommonFunction.DebugMsg(string.Format("C:4-5.回答  選擇={0}", answer));
    }

    public void Send_TV_Show_SimulateAnswer(byte answer) {
        PlayerPacket.EncodeUInt8(answer);
        SendToServer(4, 9);
        CommonFunction.DebugMsg(string.Format("C:4-9.模擬回答  選擇={0}",answer));
    }

    public void Send_TV_Show_Simulate() {
        SendToServer(4, 10);
        CommonFunction.DebugMsg("C:4-10.我要練習問答");
    }

    public void Send_ChallengeExam()
    {
        SendToServer(6, 1);
        CommonFunction.DebugMsg("C:6-1.我要挑戰女王題庫");
    }

    public void Send_ChallengeExam_Answer(byte answer)
    {
        PlayerPacket.EncodeUInt8(answer);
        SendToServer(6, 2);
        CommonFunction.DebugMsg(string.Format("C:6-2.回答  答案={0}", answer));
    }

    public void Send_ChallengeExam_NextQuestion()
    {
        SendToServer(6, 3);
        CommonFunction.DebugMsg("C:6-3.要求出下一題");
    }

    /// <summary>
    /// Sends a UInt16 count followed by each FB id string, in list order.
    /// </summary>
    public void Send_ChallengeExam_LookupFriendsWeekRank(List<string> fbids)
    {
        PlayerPacket.EncodeUInt16((ushort)fbids.Count);
        for (int i = 0; i < fbids.Count; i++)
        {
            PlayerPacket.EncodeString(fbids[i]);
        }

        SendToServer(6, 4);
        CommonFunction.DebugMsg(string.Format("C:6-4.觀看本周FB好友排名：數量={0}", fbids.Count));
    }

    public void Send_ChallengeExam_LookupWeekRank()
    {
        SendToServer(6, 5);
        CommonFunction.DebugMsg("C:6-5.觀看本周全國挑戰排名");
    }
    #endregion

#region 玩家個人資料
    public enum eGetPlayerDataType : int
    {
        PocketMoney = 0x04, // 零用錢
    }

    /// <summary>
    /// 玩家個人資料封包
    /// </summary>
    /// <param name="iType">data type</param>
    public void Send_GetPlayerData(eGetPlayerDataType iType) {
        PlayerPacket.EncodeUInt8((byte)iType);
        SendToServer(3, 4);
        CommonFunction.DebugMsg(string.Format("C:3-4 玩家資料相關 = {0}", (byte)iType));
    }
#endregion

#region 信件
    /// <summary>
    /// The mail id is sent as a UInt32.
    /// </summary>
    public void Send_DragonAcceptMail(uint iMailID) {
        PlayerPacket.EncodeUInt32(iMailID);
        SendToServer(8, 3);
        CommonFunction.DebugMsg(string.Format("C:8-3 領取禮物信件,系統流水號 = {0}", iMailID));
    }
#endregion

#region 知識龍
    /// <summary>
    /// Reads the shared Stage object: the stage id goes out as a UInt16 and the cost byte is 2 when
    /// diamonds are spent and 1 otherwise. Requests 9-5 and 9-6 below use the same layout.
    /// </summary>
    public void Send_FenvoTec_Fight_SearchEnemy() {
        Stage stageLogic = CommonObject<Stage>.Object;
        R_Stage stage = stageLogic.StageData;
        byte cost = stageLogic.IsSpendDiamond ? (byte)2 : (byte)1;

        PlayerPacket.EncodeUInt16(stage.ID);
        PlayerPacket.EncodeUInt8(cost);
        SendToServer(9, 1);
        CommonFunction.DebugMsg(string.Format("C:9-1.挑戰關卡搜尋對手  關卡編號={0}  使用入場費[1.金幣, 2.鑽石]={1}", stage.ID, cost));
    }

    /// <summary>
    /// Sends the answer currently stored on the shared Fight object.
    /// </summary>
    public void Send_FenvoTec_Fight_Answer() {
        Fight f = CommonObject<Fight>.Object;
        PlayerPacket.EncodeUInt8(f.PlayerAnswer);
        SendToServer(9, 3);
        CommonFunction.DebugMsg(string.Format("C:9-3.挑戰關卡回答：{0}", f.PlayerAnswer));
    }

    public void Send_FenvoTec_Fight_NextQuestion() {
        SendToServer(9, 4);
        CommonFunction.DebugMsg("C:9-4.挑戰關卡要求出下一題");
    }

    public void Send_FenvoTec_Fight_Reversus() {
        Stage stageLogic = CommonObject<Stage>.Object;
        R_Stage stage = stageLogic.StageData;
        byte cost = stageLogic.IsSpendDiamond ? (byte)2 : (byte)1;

        PlayerPacket.EncodeUInt16(stage.ID);
        PlayerPacket.EncodeUInt8(cost);
        SendToServer(9, 5);
        CommonFunction.DebugMsg(string.Format("C:9-5.再來一場  關卡編號={0}  使用入場費[1.金幣, 2.鑽石]={1}", stage.ID, cost));
    }

    public void Send_FenvoTec_Fight_SureChallenge() {
        Stage stageLogic = CommonObject<Stage>.Object;
        R_Stage stage = stageLogic.StageData;
        byte cost = stageLogic.IsSpendDiamond ? (byte)2 : (byte)1;

        PlayerPacket.EncodeUInt16(stage.ID);
        PlayerPacket.EncodeUInt8(cost);
        SendToServer(9, 6);
        CommonFunction.DebugMsg(string.Format("C:9-6.確定挑戰關卡  關卡編號={0}  使用入場費[1.金幣, 2.鑽石]={1}", stage.ID, cost));
    }

    public void Send_PlayerProvoke() {
        // 沒有req
        SendToServer(9, 7);
        CommonFunction.DebugMsg("C:9-7.嗆聲");
    }

    /// <summary>
    /// Sends the skill id followed by the costTrans byte.
    /// </summary>
    public void Send_FenvoTec_Skill_UpgradeBegin(UInt16 skillID, Byte costTrans) {
        PlayerPacket.EncodeUInt16(skillID);
        PlayerPacket.EncodeUInt8(costTrans);
        SendToServer(10, 1);
        CommonFunction.DebugMsg(string.Format("C:10-1.升級或學習新技能編號={0} 使用金幣部分={1}", skillID, costTrans));
    }

    public void Send_FenvoTec_Skill_UpgradeFinish(UInt16 skillID) {
        PlayerPacket.EncodeUInt16(skillID);
        SendToServer(10, 2);
        CommonFunction.DebugMsg(string.Format("C:10-2.升級時間到,完成某技能編號={0}", skillID));
    }

    public void Send_FenvoTec_Skill_UpgradeCutDownTime(UInt16 skillID) {
        PlayerPacket.EncodeUInt16(skillID);
        SendToServer(10, 3);
        CommonFunction.DebugMsg(string.Format("C:10-3.快速完成某技能升級技能編號={0}", skillID));
    }

    /// <summary>
    /// The count includes the player's own FB id, which is appended after the friends' ids.
    /// Example: with 3 friends it sends count 4, the 3 friend ids, then UserID. With no friend list
    /// it sends count 1 and only UserID.
    /// </summary>
    public void Send_FenvoTec_FBRanking() {
        FBFriends friends = FBController.Instance.FacebookFriendList;
        if (friends != null) {
            PlayerPacket.EncodeUInt16((UInt16)(friends.data.Length + 1));
            for (int i = 0; i < friends.data.Length; i++) {
                PlayerPacket.EncodeString(friends.data[i].id);
            }
        } else {
            PlayerPacket.EncodeUInt16(0x01);
        }
        PlayerPacket.EncodeString(FBController.Instance.UserID);
        SendToServer(11, 1);
        CommonFunction.DebugMsg(string.Format("C:11-1.觀看本周FB好友排名+我的FB好友有玩女王的+count(2)+<<Len(4)+FBID(?)>>"));
    }

    public void Send_FenvoTec_AnswerRanking() {
        SendToServer(11, 2);
        CommonFunction.DebugMsg(string.Format("C:11-2.觀看每週答題排行"));
    }

    public void Send_FenvoTec_LevelRanking() {
        SendToServer(11, 3);
        CommonFunction.DebugMsg(string.Format("C:11-3.觀看等級排行"));
    }

    public void Send_FenvoTec_CoinRanking() {
        SendToServer(11, 4);
        CommonFunction.DebugMsg(string.Format("C:11-4.觀看金幣排行"));
    }
#endregion
}
