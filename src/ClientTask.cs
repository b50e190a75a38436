/*
 * Runs the client's top-level flow as a singleton state machine, driven from outside by calls to
 * Update. Assigning State first calls End, then logs the change, then stores the new value, then
 * calls Start for the new state. Start may assign State again, which nests another full
 * transition. Update moves the client through Init, Starting, ConnectNone, Connecting and Login.
 * It returns to ConnectNone when the game-server connect times out or, from Login, CreateCharacter
 * or Entered, when the network connection drops. The constructor reads Client.Instance, so that
 * field must be set before CreateInstance is called.
 */
using System.Collections;

using UnityEngine;

using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

using SystemDebug = System.Diagnostics.Debug;

/// <summary>
/// Client端的流程最上層，控制Client端的各種行為。
/// </summary>
public class ClientTask
{
	
#region .... 建構子、解構子 ....

	public ClientTask()
	{
		// Init runs before the first State assignment, so downloads, player control setup and the
		// data-loading coroutine start before any transition. If ClientCreateTask were the enum's
		// default value, the setter would skip it and Start would not run.
		Init();
		this.State = ClientState.ClientCreateTask;
	}
	
	public static  ClientTask Instance
	{
	    get;
		private set;
	}
	
	/// <summary>
	/// Repeated calls return the existing object, so the constructor's side effects happen once
	/// until DestroyInstance clears the reference.
	/// </summary>
	public static ClientTask CreateInstance()
	{
	    if (Instance == null)
	    {
	        Instance = new ClientTask();
	    } //if
	    return Instance;
	}
	
	/// <summary>
	/// Only drops the reference; Client.OnDestroy calls Destroy on the instance before this.
	/// </summary>
	public static void DestroyInstance()
	{
		if (Instance != null)
	   {
	       Instance = null;
		} //if
	}

#endregion

#region .... 環境狀態 ....

	private ClientState _state;
	
	public ClientState State
	{
		get
	   {
	       return this._state;
		}
		
		set
		{					
	       if (this._state == value)//如果重設同一事件的話，則略過。
	           return;
			
			// The log reads State before _state is updated, so it prints the old value first.
			End(); //先做上個事件的結束 //End Prev State.
			
	       CommonFunction.DebugMsg(string.Format("GameState Changed. {0} --> {1}", this.State, value));			
	       
	       this._state = value; //記下這次的事件。 

	       Start(); //開始新事件 //Start Again.
		}
	}
	
	public bool IsState(ClientState vState)
	{
	    return this.State == vState;
	}			
	#endregion
	
#region .... 事件區 ....
	
	/// <summary>
	/// 在ClientTask要從別的事件轉為此事件前。進行的動作。
	/// </summary>
	public void Start()
	{
		PlayerControl plc = PlayerControl.CurrentControl;
		
	   switch( this.State  )
	   {		
       // Assigning State here nests a full transition, so the constructor finishes with State
       // already at Init and Login created.
       case ClientState.ClientCreateTask: { State = ClientState.Init; break; }
	    // 初始化主遊戲狀態
       case ClientState.Init: { Login.CreateInstance(); break; }
        // 開始主遊戲狀態
       case ClientState.Starting: break;

       //如果原本連線狀態在除了初始登入成功的情況之下掉線的話，把工具列隱藏了，不讓玩家操作。
       case ClientState.ConnectNone:
           // A player who never logged in always goes back to server select. Otherwise this
           // happens only when ChamberUI is absent or hidden. Disconnect runs in every case.
           if (plc.NeverLoginSuccessfully)
           {
               plc.GotoServerSelect();
               UnitySingletonPersistent<GameEventManager>.Instance.TriggerEvent(LogoutEvent.Instance);       //就是關掉工具列

           }
           else
           {
               if (!UIStation.Exist<ChamberUI>() || !UIStation.Class<ChamberUI>().Visible)
               {
                   plc.GotoServerSelect();
                   UnitySingletonPersistent<GameEventManager>.Instance.TriggerEvent(LogoutEvent.Instance);       //就是關掉工具列
               }
           }

           plc.Disconnect();

	       break;
	   case ClientState.Connecting: break;
	   case ClientState.Login: break;
	   // CreateCharacter and Entered both resend failed packets and hide the ServerConnect loading
	   // screen; only CreateCharacter changes screens.
	   case ClientState.CreateCharacter: 
                                          plc.SendFailPackets();
                                          Loading.Instance.Show(false, LoadingKind.ServerConnect);
                                          plc.GotoCreateCharacter();
                                          break;
       case ClientState.Entered:
                                        plc.SendFailPackets();
                                        Loading.Instance.Show(false, LoadingKind.ServerConnect);
                                        break;
    }
	} //Start
	
	private void End()
	{		
	} //End
	
	public void Update()
	{
		PlayerControl plc = PlayerControl.CurrentControl;
		
        switch (this.State)
	    {
       // Each step takes one Update call: the first call moves Init to Starting, the next moves
       // Starting to ConnectNone.
       case ClientState.Init:
           {
               this.State = ClientState.Starting;
               break;
           }
       case ClientState.Starting:
           {
               this.State = ClientState.ConnectNone; //先啟動畫面進入完畢後，才進行可能的連線動作。
               break;
           }
       case ClientState.ConnectNone:
           {
               if (plc.Network.IsConnected)//連線成功
               {
                   this.State = ClientState.Connecting;
               }
               else if (plc.Network.IsSendFail && !Loading.Instance.ContainsKind(LoadingKind.ServerConnect))
               {
                   Loading.Instance.Show(true, LoadingKind.ServerConnect);
               }
               break;
           }
       case ClientState.Connecting:
	       {
               // The timeout is checked before success, so a timed-out attempt falls back to
               // ConnectNone even if the server is connected.
               if (plc.IsGameServer_ConnectTimeout)
               {
                   CommonFunction.DebugMsg("Connecting Timeout.");
                   this.State = ClientState.ConnectNone;
                   return;
               }

	           if ( ! plc.IsGameServerConnected)//GameServer連線成功，才可以進行登入。                   
	               return;
	           			
	           this.State = ClientState.Login;			
	           break;
	       } 
       case ClientState.Login:                   //非斷線，不得進入卻又進入Login狀態時。
       case ClientState.CreateCharacter:  
       case ClientState.Entered:
	      {
		       // 非正常斷線（被對方關閉封包傳送）
               if (plc.Network == null || !plc.Network.IsConnected)
               {
                   plc.Disconnect();
                   this.State = ClientState.ConnectNone;
               }
               break;
          }
      }
    } //Update

#endregion

#region .... 自訂區 ....

	/// <summary>
	/// Client端的初始化。
	/// </summary>
	private void Init()
	{
        // The prior sleep timeout is stored on Client before the screen is set to never sleep.
        Client.Instance.SleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;
                
        ResourceDownloader.Instance.StartDownloadFile();

        //初始化玩家控制物件。
		PlayerControl.InitControl( Client.Instance.gameObject );

        FBController fbc = FBController.Instance;  // 初始化 FaceBook 登入
        // ClientTask is not a MonoBehaviour, so the coroutine is hosted on GameLaunchTask.
        GameLaunchTask.Instance.StartCoroutine(ReadDataFile());

	}//Init

    /// <summary>
    /// Client端的解構。
    /// </summary>
    public void Destroy()
    {
        Login.DestroyInstance();

        if (!GlobalDefine.LOAD_EDITOR_ASSET)
        {
            Object.Destroy(FontStation.Instance);
        }
    } //Destroy
    #endregion

    /// <summary>
    /// Waits, polling once per frame, for the bundle list, then the downloads, then hides LoadingUI
    /// and waits for it to be ready. Only after all of that does it request table loading and start
    /// file loading.
    /// </summary>
    private IEnumerator ReadDataFile()
    {
        while (!GameLaunchTask.Instance.IsBundleListReady)
        {
            yield return null;
        }

        while (!ResourceDownloader.Instance.IsDone)
        {
            yield return null;
        }

        UIStation.Class<LoadingUI>().Hide();

        while (!UIStation.Class<LoadingUI>().IsReady)
        {
            yield return null;
        }
        GameTableLoader.Instance.RequestLoad();
        FileLoader.Instance.Progress();
    }
}
