/*
 * Drives account login for the client as a singleton, keeping the chosen server, the account and
 * password, and the flags that gate repeated requests. RequestLogin takes a 1-based server ID,
 * whose IP a coroutine resolves once the server list is filled. It then checks the credentials and
 * calls DoLogin, whose coroutine opens the game-server connection, waits up to ten seconds and
 * sends the login. Facebook login sets a waiting flag that the same ten-second timer or the
 * Facebook callbacks clear; on success it reuses RequestLogin with the Facebook user ID and token.
 * Credentials and the auto-login flag live in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Login
{
    // 帳號型態
    public enum AccountType
    {
        Normal,     // 一般帳號
        Facebook,   // FB 帳號
        Social,     // 社交帳號(Twitter, Yahoo 等)
        /// <summary>
        /// Shares the value of Normal, so a value set as either one compares equal to both.
        /// </summary>
        CST = Normal,   // 自有帳號系統（一般帳號的另一個名稱）
    }

    // 登入畫面會等待 FB 授權的秒數，由於 10 秒還在等待 FB 的通知進遊戲應該有問題了，這時要允許重新登入，否則玩家會卡住
    private const float LOGIN_WAIT_SECOND = 10;
    /// <summary>
    /// Key under which RequestLogin stores the chosen server's IP as Base64 of its UTF-16 bytes.
    /// </summary>
    public const string PLAYER_PREFS_SELECT_SERVER = "SelectServer";

    public const string AccountPrefName = "USER_ACCOUNT";
    public const string PasswordPrefName = "USER_PASSWORD";
    public const string AutoLoginPrefName = "autoLogin";        //是否自動登入

    private bool _isLogin = false;
    public bool IsReceivedOpenLive = false;
    public bool IsOpenLive = false;         //由Server配發 遊戲直播開關
    public bool IsOpenSimulate = false;     //遊戲展示開關
    /// <summary>
    /// Set when a login coroutine is queued and cleared when it sends the login or times out;
    /// isReadyLogin refuses while it is set.
    /// </summary>
    private bool isConnecting = false;

    private string _ServerIP = string.Empty;
    private string _account = string.Empty;
    private string _password = string.Empty;
    private int _ServerID = 0;

    /// <summary>
    /// When non-empty, the connect coroutine uses this address instead of the server list entry;
    /// both login paths clear it before requesting login.
    /// </summary>
    public string ServerIP2 = string.Empty;     // 指定連線 IP

    /// <summary>
    /// Earliest time another login may start; DoLogin and ReconnectWithPeriod push it three seconds
    /// ahead, and MinValue means no wait.
    /// </summary>
    private DateTime _nextRequestTime = DateTime.MinValue;

    public AccountType LoginAccountType = AccountType.Normal;

    /// <summary>
    /// Cleared by the ten-second timer, by a Facebook failure, or once the Facebook login request
    /// has been handed to RequestLogin.
    /// </summary>
    private bool _isWaitingForFBResponse;           // 向 Facebook Server 請求授權時要鎖住玩家按鍵，回應時才解鎖

    public int InstallStateA;
    public int InstallStateB;

    public ImageAtlas FBHeadAtlas;

    /// <summary>
    /// Protected so instances come from CreateInstance; each construction subscribes the Facebook
    /// handlers for that instance.
    /// </summary>
    protected Login()
    {
        InitLoad();
    }

    /// <summary>
    /// The list is owned by the launch task and read live, so changes made there show here; an
    /// entry's index is its server ID minus one.
    /// </summary>
    public List<GameServerData> ServerList
    {
        get { return GameLaunchTask.Instance.GameServerList; }
    }
    /// <summary> 是否已登入 </summary>
    public bool IsLogin
    {
        get { return _isLogin; }
        set
        {
            if (_isLogin != value)
            {
                _isLogin = value;
            }
        }
    }
    public string ServerIP
    {
        set { _ServerIP = value; }
    }
    public string AccountName
    {
        get { return _account; }
    }

    /// <summary> 重設下次可請求登入的時間 </summary>
    public void ResetNextRequestTime()
    {
        _nextRequestTime = DateTime.MinValue;
    }

    #region Singleton Class:Login
    public static Login Instance { get; private set; }

    /// <summary>
    /// Creates the instance on the first call and returns that same one on every later call.
    /// </summary>
    public static Login CreateInstance()
    {
        if (Instance == null)
        {
            Instance = new Login();
        }

        return Instance;
    }

    /// <summary>
    /// Only drops the static reference; a later CreateInstance builds a new instance, which
    /// subscribes its own Facebook handlers.
    /// </summary>
    public static void DestroyInstance()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }
    #endregion

    /// <summary> 初始讀取 </summary>
    private void InitLoad()
    {
        AddFBLoginDelegates();                              // FB 事件綁定
    }

    /// <summary>
    /// True once the server list has at least one entry; DefaultServerID reports 0 until then.
    /// </summary>
    public bool IsLoginDataReady
    {
        get
        {
            return ServerList.Count > 0;
        }
    }
    ///<summary>設置連線型態</summary>
    ///<param name="vServerID">遊戲伺服器編號</param>
    public void ConnectWithID(int vServerID)
    {
        // IDs are 1-based: with three servers only 1 to 3 are accepted, and anything else leaves
        // the current server ID and IP unchanged.
        if (vServerID > 0 && vServerID <= ServerList.Count)
        {
            _ServerID = vServerID;
            SetConnectServer(0, 1);
        }
    }
    /// <summary>
    /// 設定連線伺服器
    /// </summary>
    public void SetConnectServer(int DBID, int GSID)
    {
        CoroutinePool.Instance.StartCoroutineEx(_SetConnectServer);
    }

    private IEnumerator _SetConnectServer()
    {
        // Waits up to 60 seconds for the server list, checking once per frame; on timeout
        // _ServerIP keeps its previous value.
        DateTime EndConnect = DateTime.Now.AddSeconds(60);
        while (ServerList.Count == 0)
        {
            if (DateTime.Now > EndConnect)
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

        //先用 ServerID 取得預設的 _ServerIP,接著根據 DB GS ID 取得要連線的 _ServerIP
        if (string.IsNullOrEmpty(ServerIP2))
        {
            // Converts the 1-based ID to an index, so ID 2 reads ServerList[1].
            _ServerIP = ServerList[_ServerID - 1].IP;
        }
        else
        {
            _ServerIP = ServerIP2;
        }
    }

    /// <summary> 設定帳號密碼 </summary>
    public void SetAccount(string account, string password)
    {
        _account = account;
        _password = password;
    }

    public void DoLogin()
    {
        if (isReadyLogin())
        {
            // The throttle and the connecting flag are set before the coroutine starts, so a
            // second call in the same frame is refused by isReadyLogin.
            _nextRequestTime = DateTime.Now.AddSeconds(3);
            isConnecting = true;
            CoroutinePool.Instance.StartCoroutineEx(LoginRourine);
        }
    }

    public void ReconnectWithPeriod()
    {
        if (isReadyLogin())
        {
            _nextRequestTime = DateTime.Now.AddSeconds(3);
            isConnecting = true;
            // Works like DoLogin, but the RECONNECT way suppresses the loading overlay and the
            // timeout dialog.
            CoroutinePool.Instance.StartCoroutineEx(LoginRourine, LOGIN_WAY.RECONNECT);
        }
    }

    /// <summary> 確認是否可以開始登入 </summary>
    public bool isReadyLogin()
    {
        // Refuses while throttled, while a login is in flight, or while the server IP, account or
        // password is still empty.
        if (_nextRequestTime > DateTime.Now
            || isConnecting
            || _ServerIP == string.Empty
            || _account == string.Empty
            || _password == string.Empty)
        {
            return false;
        }

        return true;
    }

    private IEnumerator LoginRourine()
    {
        // Runs the overload to completion as a nested coroutine, using the normal login way.
        yield return LoginRourine(LOGIN_WAY.NORMAL);
    }

    private IEnumerator LoginRourine(LOGIN_WAY loginType)
    {
        // With login turned off in GlobalDefine, control goes straight from the login screen to
        // the chamber screen with no network traffic.
        if (!GlobalDefine.DO_LOGIN)
        {
            UIStation.Class<LoginUI>().Hide();
            UIStation.Class<ChamberUI>().Show();
            yield break;
        }

        isConnecting = true;
        // A connection is opened only when none exists; an already connected client goes straight
        // to sending the login.
        if (PlayerControl.CurrentControl.IsGameServerConnected == false)
        {
            PlayerControl.CurrentControl.ChangeGameServerConfig(_ServerIP);
            PlayerControl.CurrentControl.OpenConnection();
            CommonFunction.DebugMsg("Connecting to Server ");

            if (loginType != LOGIN_WAY.RECONNECT)
            {
                LoadingUIModel loadingModel = Loading.Instance.Show(true, LoadingKind.Normal);
                loadingModel.ShowProgressLabel = false;
                loadingModel.Visible = true;
                loadingModel.ShowMessage = true;
                loadingModel.Message = "正在登入";
            }
        }

        // Polls once per frame for up to LOGIN_WAIT_SECOND: started at time t, it gives up at the
        // first check after t plus 10 seconds.
        DateTime EndConnect = DateTime.Now.AddSeconds(LOGIN_WAIT_SECOND);
        while (PlayerControl.CurrentControl.IsGameServerConnected == false)
        {
            if (DateTime.Now > EndConnect)
            {
                // Clearing the flag lets isReadyLogin accept a new attempt once the three-second
                // throttle has also passed.
                isConnecting = false;
                CommonFunction.DebugMsg("Connecting timeout");

                if (loginType != LOGIN_WAY.RECONNECT)
                {
                    PromptDialog.Instance.HideMessageAsk();
                    PromptDialog.Instance.ShowMessageAsk("連線逾時");

                    Loading.Instance.Show(false, LoadingKind.Normal);
                    Loading.Instance.Show(false, LoadingKind.ServerConnect);
                }

                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
        CommonFunction.DebugMsg("Server connected");

        if (loginType != LOGIN_WAY.RECONNECT)
        {
            Loading.Instance.Show(false, LoadingKind.Normal);
        }

        // Sent only after the connection is confirmed; the connecting flag is cleared afterwards
        // so that further logins are allowed.
        PlayerControl.CurrentControl.SendLogin(_account, _password, LOGIN_WAY.NORMAL);
        isConnecting = false;
    }

    //清空以便重選伺服器
    public void ReSelectServer()
    {
        // Clearing the IP makes isReadyLogin fail until a server is chosen again.
        if (PlayerControl.CurrentControl.IsGameServerConnected)
        {
            PlayerControl.CurrentControl.Disconnect();
        }
        _ServerIP = string.Empty;
    }

    /// <summary> 連線登入 </summary>
    public void RequestLogin(string account, string password, int vServerID)
    {
        // Zero or negative IDs end here, with no message and no change of state.
        if (vServerID <= 0)
        {
            return;
        }

        ConnectWithID(vServerID);

        if (vServerID > 0 && vServerID <= ServerList.Count)
        {
            // Stores the chosen server's IP as Base64 of its UTF-16 bytes so that it can be read
            // back later.
            byte[] serverRegData = Encoding.Unicode.GetBytes(ServerList[vServerID - 1].IP);
            PlayerPrefs.SetString(PLAYER_PREFS_SELECT_SERVER, Convert.ToBase64String(serverRegData));
        }

        // Both length checks run after the server has been set, so the server choice stays in
        // place even when the credentials are rejected.
        if (account.Length < 4)
        {
            PromptDialog.Instance.HideMessageAsk();
            PromptDialog.Instance.ShowMessageAsk(CStr.STR_AC_PW_ERROR[0]);
            return;
        }
        if (password.Length < 4)
        {
            PromptDialog.Instance.HideMessageAsk();
            PromptDialog.Instance.ShowMessageAsk(CStr.STR_AC_PW_ERROR[1]);
            return;
        }

        // The login starts only if the server IP is already resolved; if the connect coroutine has
        // not yet set it, nothing starts here.
        SetAccount(account, password);
        if (isReadyLogin())
        {
            DoLogin();
        }
    }

    /// <summary> 設定帳號密碼後，可存到本機端 </summary>
    public void SetSaveAccount(string account, string password)
    {
        PlayerPrefs.SetString(AccountPrefName, _account);
        PlayerPrefs.SetString(PasswordPrefName, _password);
    }

    /// <summary> 取回本機存的帳號密碼 </summary>
    public void GetSavedAccount(out string account, out string password)
    {
        account = PlayerPrefs.GetString(AccountPrefName, string.Empty);
        password = PlayerPrefs.GetString(PasswordPrefName, string.Empty);
        // Also copies the values into the in-memory fields, so a following DoLogin uses them.
        _account = account;
        _password = password;
    }

    /// <summary> 儲存帳號密碼 </summary>
    public void SaveAccount()
    {
        // Persists the in-memory account and password and turns auto-login on.
        SetSaveAccount(_account, _password);
        AutoLoginFlag = true;
    }

    /// <summary> 自動登入旗標 </summary>
    public bool AutoLoginFlag
    {
        get { return GetAutoLoginFlag(); }
        set { SetAutoLoginFlag(value); }
    }

    /// <summary> 設定是否自動登入，存到本機端 </summary>
    protected void SetAutoLoginFlag(bool autoLogin)
    {
        PlayerPrefs.SetInt(AutoLoginPrefName, autoLogin ? 1 : 0);
    }

    /// <summary> 本機存取的是否自動登入旗標 </summary>
    protected bool GetAutoLoginFlag()
    {
        // A missing key reads as 0, so auto-login stays off until it is set.
        return PlayerPrefs.GetInt(AutoLoginPrefName) == 1 ? true : false;
    }

    /// <summary> 清除帳號密碼 </summary>
    public void ClearSavedAccount()
    {
        // Leaves the auto-login flag and the in-memory credentials untouched.
        PlayerPrefs.DeleteKey(AccountPrefName);
        PlayerPrefs.DeleteKey(PasswordPrefName);
    }

    public int DefaultServerID
    {
        get
        {
            // Reports 0 while the server list is empty, even when an ID has been stored; the
            // setter stores any value without checking it.
            if (IsLoginDataReady == true)
            {
                return _ServerID;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            _ServerID = value;
        }
    }

    public bool CanDoLogin
    {
        get
        {
            // True unless a Facebook response is pending with no connection in progress.
            return (_isWaitingForFBResponse == false) || isConnecting;
        }
    }

    public bool CanPressLogin
    {
        get
        {
            // Stricter than CanDoLogin: it needs no pending Facebook response, no login in flight,
            // and the client in its ConnectNone state.
            return (_isWaitingForFBResponse == false) && (isConnecting == false) && ClientTask.Instance.IsState(ClientState.ConnectNone);
        }
    }

    private void AddFBLoginDelegates()
    {
        FacebookEventListener.sessionOpenedEvent += FBLoginSuccessed;
        FacebookEventListener.loginFailedEvent += FBLoginFailed;
    }

    public bool LoginBySavedUserAccount()
    {
        // Returns true only when login is blocked and the dialog has been shown; otherwise it
        // returns false and does nothing.
        if (CanDoLogin == false)
        {
            ShowCannotLoginDialog();
            return true;
        }
        return false;
    }

    public void LoginByFacebook()
    {
        if (CanDoLogin == false)
        {
            ShowCannotLoginDialog();
            return;
        }

        // The ten-second reset timer starts before the Facebook call, so a reply that never
        // arrives cannot leave the flag set.
        ServerIP2 = string.Empty;
        LoginAccountType = AccountType.Facebook;
        _isWaitingForFBResponse = true;
        CoroutinePool.Instance.StartCoroutineEx(CoroutineResetWaitForFBResponseFlag, LOGIN_WAIT_SECOND);
        FBController.Instance.Login();
    }

    public void ShowCannotLoginDialog()
    {
        PromptDialog.Instance.HideMessageAsk();
        PromptDialog.Instance.ShowMessageAsk("目前無法登入，請稍候再試");
    }

    public void ShowLoginResultDialog(byte resultCode)
    {
        // Only codes 1 to Length-1 show a message, while 0 or out-of-range codes show nothing;
        // closing the dialog logs the player out.
        if (resultCode < CStr.LoginResult.Length && resultCode > 0)
        {
            PromptDialog.Instance.HideMessageAsk();
            PromptDialog.Instance.ShowMessageAsk(UIStation.Class<CommonUI>(), CStr.LoginResult[resultCode], (action) =>
            {
                LogoutAndReturnToLoginUI();
            });
        }
    }

    /// <summary> 登出遊戲回到登入畫面 </summary>
    public void LogoutAndReturnToLoginUI()
    {
        // Marks the player as never logged in and turns off auto-login before raising the logout
        // event and setting the client state back to Init.
        PlayerControl.CurrentControl.NeverLoginSuccessfully = true;
        Login.Instance.AutoLoginFlag = false;
        UnitySingletonPersistent<GameEventManager>.Instance.TriggerEvent(LogoutEvent.Instance);
        ClientTask.Instance.State = ClientState.Init;
    }

    private IEnumerator CoroutineResetWaitForFBResponseFlag(float passSeconds)
    {
        // The timer does not check whether a response arrived; after the wait it clears the flag
        // either way, so a later Facebook success is ignored.
        yield return new WaitForSeconds(passSeconds);
        _isWaitingForFBResponse = false;
    }

    public byte InstallState
    {
        get
        {
            CommonFunction.DebugMsg(string.Format("Advertise Install State：A{0}  B{1}", InstallStateA, InstallStateB));
            // The checks run in priority order: both at 3 gives 4, then A at 3 gives 1, then B at
            // 3 gives 2, both at 1 gives 3, and anything else gives 0. So A=3, B=1 gives 1, and
            // A=1, B=3 gives 2.
            if (InstallStateA == 3 && InstallStateB == 3)
            {
                return 4;
            }

            if (InstallStateA == 3)
            {
                return 1;
            }

            if (InstallStateB == 3)
            {
                return 2;
            }

            if (InstallStateA == 1 && InstallStateB == 1)
            {
                return 3;
            }

            return 0;
        }
    }

    private void FBLoginSuccessed()
    {
        // Acts only while the waiting flag is set, so a success that arrives after the ten-second
        // timer or after a failure is dropped.
        if (_isWaitingForFBResponse)
        {
            DoLoginByFacebookAccount();
        }
    }

    /// <summary>
    /// Set only after a successful picture download, so a failed attempt is retried on the next
    /// call.
    /// </summary>
    private bool _isGetOnceUserFacebookData;

    public IEnumerator CallGetUserFacebookData()
    {
        // In the editor, or after one success, the picture step is skipped and play moves straight
        // on.
        if (Application.isEditor || _isGetOnceUserFacebookData)
        {
            GotoChamberOrPromptNoLive();
            yield break;
        }

        UIStation.Class<CommonUI>().ShowFacebookMessageLabel(true, "資料處理中，請稍候");
        string pictureUrl = "https://graph.facebook.com/" + FB.UserId + "/picture?width=320&height=320";
        var www = new WWW(pictureUrl);
        // Waits for the Facebook Graph picture request to finish before the texture is read.
        yield return www;

        bool isSuccess = false;
        string fileRoot = Application.persistentDataPath + "/FB/";
        string filePath = fileRoot + FB.UserId + ".jpg";
        byte[] fileBytes = null;
        byte[] imageBytes = null;
        try
        {
            // An empty or missing image is turned into an exception so that it takes the same
            // logging path as any other failure, and isSuccess stays false.
            if (www.texture is Texture2D && www.bytes != null && www.bytes.Length > 0)
            {
                string pictureName = string.Format("{0}@FB", FB.UserId);
                // The raw downloaded bytes are kept for hashing and upload. The re-encoded JPG is
                // what gets compared with, and saved to, the local cache.
                imageBytes = new byte[www.bytes.Length];
                System.Array.Copy(www.bytes, imageBytes, www.bytes.Length);
                fileBytes = www.texture.EncodeToJPG();
                ImageAtlas atlas = CommonObject<ImageManager>.Object.CreateFacebookImageAtlas(FB.UserId, www.texture);
                FBHeadAtlas = atlas;
                www.Dispose();
                isSuccess = true;
            }
            else
            {
                throw new Exception("空圖片");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("獲取FB頭圖失敗\n" + e.Message);
        }
        if (isSuccess)
        {
            CommonFunction.DebugMsg("檢查FB頭圖");
            bool isUpload = false;
            if (!CFile.Exists(filePath))
            {
                isUpload = true;
            }
            else
            {
                byte[] tempBytes = CFile.ReadAllBytes(filePath);
                // The picture counts as changed if the cache file is missing, the lengths differ,
                // or any byte differs.
                if (tempBytes.Length != fileBytes.Length)
                {
                    isUpload = true;
                }
                else
                {
                    for (int i = 0; i < fileBytes.Length; ++i)
                    {
                        if (tempBytes[i] != fileBytes[i])
                        {
                            isUpload = true;
                        }
                    }
                }
            }
            if (isUpload)
            {
                string platform = "Android";
                CommonFunction.DebugMsg("傳送FB頭圖更新通知");
                MD5 md5Hash = MD5.Create();
                byte[] hashData = md5Hash.ComputeHash(imageBytes);
                StringBuilder sbHash = new StringBuilder();
                for (int i = 0; i < hashData.Length; i++)
                {
                    // Each hash byte becomes two lowercase hex digits, so the 16-byte MD5 gives a
                    // 32-character string.
                    sbHash.Append(hashData[i].ToString("x2"));
                }
                string url = Client.FileServerIP + Downloader.EncodeUploadUrl("UploadPicture.aspx");
                string fileName = System.IO.Path.GetFileName(filePath);
                System.Collections.Specialized.NameValueCollection fields = new System.Collections.Specialized.NameValueCollection();
                fields.Add("id", FB.UserId);
                fields.Add("ftp", "1");
                fields.Add("hashCode", sbHash.ToString());
                fields.Add("platform", platform);
                string result = UploadFile.UploadOneFile(url, fileName, imageBytes, fields);
                CommonFunction.DebugMsg(string.Format("傳送結果：\n{0}", result));

                // The cache file is written only when the server answers with exactly the success
                // text followed by the user ID, so a failed upload is tried again on the next run.
                if (result.CompareTo("UploadSuccess " + FB.UserId) == 0)
                {
                    CFile.CreateDirectory(fileRoot);
                    System.IO.File.WriteAllBytes(filePath, fileBytes);
                }
            }
            _isGetOnceUserFacebookData = true;
        }

        // Reached on both success and failure; the label is hidden and the next step waits one
        // frame.
        UIStation.Class<CommonUI>().ShowFacebookMessageLabel(false);
        yield return null;
        GotoChamberOrPromptNoLive();
    }

    private void GotoChamberOrPromptNoLive()
    {
        PlayerControl.CurrentControl.Send_SelectEntryPoint(PlayerEntryType.WanWan);
        PlayerControl.CurrentControl.GotoLiveChamberOrKnowledgeQuiz();
    }

    private void DoLoginByFacebookAccount()
    {
        // The Facebook user ID and access token take the place of account and password, so they go
        // through the same length checks and throttle.
        Login.Instance.RequestLogin(FB.UserId, FB.AccessToken, DefaultServerID);
        _isWaitingForFBResponse = false;
        CommonFunction.DebugMsg(string.Format("Login by FB account：{0}\n{1}", FB.UserId, DefaultServerID));

        // The name is sent only after the profile arrives, and SendUserFacebookName drops it if
        // the network is not connected.
        FacebookEventListener.ProfileCallback = SendUserFacebookName;
        FBController.Instance.RequestProfile();

        if (!FBController.Instance.HasFriendList)
        {
            FBController.Instance.RequestFriendData();
        }
    }

    private void SendUserFacebookName()
    {
        if (PlayerControl.CurrentControl == null) return;
        if (PlayerControl.CurrentControl.Network == null) return;
        if (!PlayerControl.CurrentControl.Network.IsConnected) return;
        PlayerControl.CurrentControl.Send_MyFBName();
    }

    private void FBLoginFailed(string error)
    {
        _isWaitingForFBResponse = false;
        // The mask is touched only when the login screen exists and is visible.
        if (LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible)
        {
            LoginUI.ObjectInstance.ShowLoginMask(false);
        }
    }
}
