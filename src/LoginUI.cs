/*
 * Builds the login screen and forwards its actions to the Login singleton. Attach picks child
 * objects out of the prefab array by enum index and adds view components to them. Create then
 * reads those fields to wire the view callbacks, the form show and hide handlers and the two
 * buttons, and starts on the Init page. Showing the form fills the inputs from saved credentials
 * and drops any live network connection. Both the account and Facebook paths first pick a random
 * 1-based server and clear the override IP before calling into Login.
 */
using System.Collections;
using UnityEngine;

public class LoginUI : UIController, IUIPrefab
{
    public enum ActivePage
    {
        Init,
        InputUserAccount,
        ShowMask,
        HideMask
    }

    private const int TAG_DIALOG_RECONNECT = 1;
    private const int TAG_DIALOG_CONNECT_TRY = 2;

    /// <summary>
    /// Set in Create; Login reads it to hide the mask after a failed Facebook login.
    /// </summary>
    public static LoginUI ObjectInstance;

    private UIInput _accountInput;
    private UIInput _passwordInput;
    private System.Collections.Generic.List<GameServerData> _serverList;

    /// <summary>請利用此變數來對介面操作(隱藏/取得按鍵等)</summary>
    private UI_loading _view;
    private UILabel _labVersion;
    protected GameObject LoginUI01;                 //介面油墨(舊)

    //UGUI要素
    protected GameObject G01;
    protected GameObject B01;
    protected GameObject sprite;
    protected GameObject context;
    protected GameObject G02;
    protected GameObject S01;
    protected GameObject Input01;
    protected GameObject content;
    protected GameObject caption;
    protected GameObject Input02;
    protected GameObject Background;
    protected GameObject Label;
    protected GameObject G03;
    protected GameObject L01_VersionNum;
    protected GameObject Effect01;
    protected GameObject Effect_001;
    protected GameObject Rule01;

    /// <summary>
    /// Indexed by SwitchButton values; each slot holds the B01 child of one button group.
    /// </summary>
    private GameObject[] _buttonObjects = new GameObject[3];
    private int selectServer;

    /// <summary>
    /// Create uses the fields assigned here, so this has to run first, and the array order must
    /// match ChildUIObject.LoginUI01.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        LoginUI01 = go[(int)ChildUIObject.LoginUI01.LoginUI01];
        LoginUI01.AddComponent<UI_loading>();

        //UGUI要素
        #region 座標轉換區
        G01 = go[(int)ChildUIObject.LoginUI01.G01];
        B01 = go[(int)ChildUIObject.LoginUI01.B01];
        sprite = go[(int)ChildUIObject.LoginUI01.sprite];
        context = go[(int)ChildUIObject.LoginUI01.context];

        G02 = go[(int)ChildUIObject.LoginUI01.G02];
        S01 = go[(int)ChildUIObject.LoginUI01.S01];
        Input01 = go[(int)ChildUIObject.LoginUI01.Input01];
        content = go[(int)ChildUIObject.LoginUI01.content];
        caption = go[(int)ChildUIObject.LoginUI01.caption];
        Input02 = go[(int)ChildUIObject.LoginUI01.Input02];
        Background = go[(int)ChildUIObject.LoginUI01.Background];
        Label = go[(int)ChildUIObject.LoginUI01.Label];

        G03 = go[(int)ChildUIObject.LoginUI01.G03];
        L01_VersionNum = go[(int)ChildUIObject.LoginUI01.L01_VersionNum];
        Effect01 = go[(int)ChildUIObject.LoginUI01.Effect01];
        Effect_001 = go[(int)ChildUIObject.LoginUI01.Effect_001];
        Effect_001.AddComponent<Effect_001>();

        Rule01 = go[(int)ChildUIObject.LoginUI01.Rule01];
        Rule01.AddComponent<UI_010>();
        #endregion
    }

    protected override void Create()
    {
        ObjectInstance = this;
        AlwaysUnload = true;

        _serverList = Login.Instance.ServerList;
        // Gets the UI_loading component that Attach added to LoginUI01; its pages and callbacks
        // drive the mask and the account view.
        _view = this.Component<UI_loading>(LoginUI01);        //取得UI元件
        _view.OnUseFacebookAccount = DoLoginByFacebookAccount;
        _view.OnUseUserAccount = OnInputUserAccount;
        EventHandler.OnShowForm = OnShowForm;
        EventHandler.OnHideForm = OnHideForm;

        //UGUI要素
        _accountInput = Input01.GetComponent<UIInput>();
        _passwordInput = Input02.GetComponent<UIInput>();
        // Both buttons are found by the child name B01 under different groups, so renaming that
        // child breaks the lookup.
        _buttonObjects[(int)SwitchButton.UseAccountLogin] = G01.transform.Find("B01").gameObject;            //使用帳號登入
        _buttonObjects[(int)SwitchButton.UserAccountLogin] = G02.transform.Find("B01").gameObject;           //登入
        
        Rule01.SetActive(false);
        //資訊頁
        UIEventListener.Get(_buttonObjects[(int)SwitchButton.UseAccountLogin]).onClick = (go) =>
        {
            OnInputUserAccount();
        };

        //登入(註冊)
        UIEventListener.Get(_buttonObjects[(int)SwitchButton.UserAccountLogin]).onClick = (go) =>
        {
            DoLoginByUserAccount();
        };

        PrefabObject.transform.Find("Effect01/Effect_001").gameObject.SetActive(true);

        _labVersion = this.Component<UILabel>(L01_VersionNum);
        // Both the view and this controller start at Init, which hides the G01 and G02 groups.
        _view.SetActivePage(LoginUI.ActivePage.Init);
        SetActivePage(LoginUI.ActivePage.Init);
    }

    private void OnInputUserAccount()
    {
        _view.SetActivePage(LoginUI.ActivePage.InputUserAccount);
        SetActivePage(LoginUI.ActivePage.InputUserAccount);
    }

    private void ShowDetectClickButton(bool isActive)
    {
    }

    //隨機選伺服器
    private void RandomSelectServer()
    {
        // Random.Range with integers excludes its upper bound, so three servers give 0 to 2, then
        // 1 to 3 after adding one. An empty list gives 1, which Login's range checks then reject.
        selectServer = Random.Range(0, _serverList.Count) + 1;
        Login.Instance.DefaultServerID = selectServer;
        CommonFunction.DebugMsg(string.Format("選擇的遊戲伺服器={0}/{1}", selectServer, _serverList.Count));
    }

    private void OnShowForm()
    {
        // Runs each time the form opens, and the saved account and password overwrite whatever the
        // inputs held.
        PlayerControl.CurrentControl.NeverLoginSuccessfully = true;
        SetVersion();

        CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
        AudioClipManager.Instance.StopBGM();

        // 讀設定檔分別讀 UID 與 PWD 內容填入輸入欄
        string account, password;
        Login.Instance.GetSavedAccount(out account, out password);     //帳號密碼
        UserAccount = account;
        UserPassword = password;

        // A player who is still connected is told it is going offline and then disconnected, so
        // the next login opens a fresh connection.
        if (PlayerControl.CurrentControl.IsNetworkConnected)            //如果是重登則將player斷線
        {
            PlayerControl.CurrentControl.SendLoginOffline(PlayerControl.GameExitType.Normal);
            PlayerControl.CurrentControl.Network.DoDisconnect();
        }

        Load_RecordedServerName();
    }

    private void OnHideForm()
    {
        ShowLoginMask(false);
    }

    private void SetVersion()
    {
        if (_labVersion)
        {
            _labVersion.text = AppSettings.ShowVersion;
        }
    }

    public static void ShowDisconnectDialog(string iMsg)
    {
    }

    //Load Recorded Server Name
    private void Load_RecordedServerName()
    {
        byte[] ServerNameData = System.Convert.FromBase64String(PlayerPrefs.GetString(Login.PLAYER_PREFS_SELECT_SERVER));
        string ServerName = System.Text.Encoding.Unicode.GetString(ServerNameData, 0, ServerNameData.Length);
    }

    /// <summary> 發動 UID 與 PWD 原登入方式 </summary>
    private void DoLoginByUserAccount()
    {
        // The server is drawn before the CanDoLogin check, so DefaultServerID changes even when
        // the login is refused.
        RandomSelectServer();

        if (!Login.Instance.CanDoLogin)
        {
            Login.Instance.ShowCannotLoginDialog();
            return;
        }

        string account = UserAccount;
        string password = UserPassword;
        // Clears any override IP so that the connect coroutine uses the randomly chosen list
        // entry.
        Login.Instance.ServerIP2 = string.Empty;
        Login.Instance.LoginAccountType = Login.AccountType.Normal;
        Login.Instance.RequestLogin(account, password, selectServer);
    }
    #region Facebook

    private void DoLoginByFacebookAccount()
    {
        // The mask goes up first. Login hides it again through ObjectInstance if Facebook reports
        // a failure, and OnHideForm hides it when the form closes.
        ShowLoginMask(true);
        RandomSelectServer();

        Login.Instance.ServerIP2 = string.Empty;
        Login.Instance.LoginAccountType = Login.AccountType.Facebook;
        Login.Instance.LoginByFacebook();
    }

    #endregion Facebook

    /// <summary>
    /// Polls each frame until login can be pressed, waits one more frame and checks again, then
    /// waits two seconds before calling ShowDetectClickButton.
    /// </summary>
    private IEnumerator WaitCanReclick()
    {
        while (!Login.Instance.CanPressLogin)
        {
            yield return 1;
        }
        yield return 4;
        while (!Login.Instance.CanPressLogin)
        {
            yield return 1;
        }
        yield return new WaitForSeconds(2.0f);
        ShowDetectClickButton(true);
    }

    private void SetActivePage(ActivePage state)
    {
        // Only Init and InputUserAccount change the groups here; the mask pages are handled by the
        // view alone.
        switch (state)
        {
            case ActivePage.Init:
                G01.SetActive(false);
                G02.SetActive(false);
                break;
            case ActivePage.InputUserAccount:
                G01.SetActive(false);
                G02.SetActive(true);
                break;
        }
    }

    /** 設定 登入遮罩 是否可見
     * 
     *  @param bool visible 可見性
     */
    public void ShowLoginMask(bool visible)
    {
        if (visible)
        {
            _view.SetActivePage(ActivePage.ShowMask);
        }
        else
        {
            _view.SetActivePage(ActivePage.HideMask);
        }
    }

    public string UserAccount
    {
        get { return _accountInput.value; }
        // Null becomes an empty string before it reaches the input; the password setter does the
        // same.
        set
        {
            if (value == null)
            {
                value = string.Empty;
            }
            _accountInput.value = value;
        }
    }

    public string UserPassword
    {
        get { return _passwordInput.value; }
        set
        {
            if (value == null)
            {
                value = string.Empty;
            }
            _passwordInput.value = value;
        }
    }
}
