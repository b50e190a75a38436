/*
 * Runs the role-creation screen. It links the UI_001 view's pages to validation, submission and a
 * return-to-login path, and each frame it picks one connection light from the heartbeat. Create
 * depends on Attach having stored the view object. ConfirmPlayerInput checks the input and
 * SubmitPlayerInput sends it. The server reply reaches DoCreateRoleResult, which either returns to
 * input or schedules DoCreateRoleSuccess.
 */
using UnityEngine;

public class CreateUI : UIController, IUIPrefab {
	#region UIid
	protected GameObject CreateUI01;
	protected GameObject conection03;
	protected GameObject conection02;
	protected GameObject conection01;

	#endregion
	#region UIcomponent
	UI_001 _view;
	#endregion
	/// <summary>
	/// go[0] is not read; go[1] to go[4] become the view root and the three connection lights, each
	/// given its matching component.
	/// </summary>
	void IUIPrefab.Attach(GameObject[] go) {
		CreateUI01 = go[1];
		CreateUI01.AddComponent<UI_001>();
		conection03 = go[2];
		conection03.AddComponent<connection03>();
		conection02 = go[3];
		conection02.AddComponent<connection02>();
		conection01 = go[4];
		conection01.AddComponent<connection01>();
	}
	protected override void Create() {
		_view = Component<UI_001>(CreateUI01);
		_view.SetActivePage(UI_001.ActivePageEnum.AppServices);
		_view.OnRejectAppServices = GobackToLogin;
		_view.OnRejectPersonalDataTerms = GobackToLogin;
		_view.OnRejectGameRules = GobackToLogin;
		_view.OnInputCompleted = this.ConfirmPlayerInput;
		_view.OnInputSubmit = this.SubmitPlayerInput;
		EventHandler.OnShowForm = OnShowForm;
	}

	/// <summary>
	/// Order matters: protocol sending stops before the control is destroyed and a new one is
	/// initialized, then this screen and any loaded ChamberUI are unloaded.
	/// </summary>
	private void GobackToLogin() {
		Login.Instance.LogoutAndReturnToLoginUI();

		PlayerControl.CurrentControl.IsStopProtocolSending = true;
		Destroy(PlayerControl.CurrentControl);
		PlayerControl.InitControl();

		UIStation.Instance.Unload(this.GetType());
		if (UIStation.Exist<ChamberUI>()) {
			UIStation.Instance.Unload(typeof(ChamberUI));
		}
	}

	private void ConfirmPlayerInput() {
		string playerName = _view.Input.PlayerName;
		byte playerGenderID = _view.Input.PlayerGenderID;
		string playerAge = _view.Input.PlayerAge;
		string playerPhoneNumber = _view.Input.PlayerPhoneNumber;
		byte playerAreaID = _view.Input.PlayerAreaID;
		// The nonzero code indexes CStr.NameCheckingStr, so codes 1 to 3 must stay in step with
		// that table.
		int isWrong = this.CheckInput(playerName, playerGenderID, playerAge, playerPhoneNumber, playerAreaID);
		if (isWrong != 0) {
			PromptDialog.Instance.HideMessage(this);
			PromptDialog.Instance.ShowMessage(this, CStr.NameCheckingStr[isWrong], 0);
			return;
		}
		if (playerName != string.Empty) {
			_view.SetActivePage(UI_001.ActivePageEnum.AskPersonalData);
		}
	}
	private void SubmitPlayerInput() {
		// Spaces are stripped only here, after validation saw the raw text, and age is sent as the
		// byte PlayerAgeValue rather than the checked PlayerAge string.
		string playerName = _view.Input.PlayerName.Replace(" ", string.Empty);
		byte playerGenderID = _view.Input.PlayerGenderID;
		byte playerAge = _view.Input.PlayerAgeValue;
		string playerPhoneNumber = _view.Input.PlayerPhoneNumber.Replace(" ", string.Empty);
		byte playerAreaID = _view.Input.PlayerAreaID;
		PlayerControl.CurrentControl.SendLoginCreateRole(playerName, playerGenderID, playerAge, playerPhoneNumber, playerAreaID);
	}
	private void OnShowForm() { }
	#region Connect
	void Update() {
		if (PlayerControl.CurrentControl == null || PlayerControl.CurrentControl.HeartbeatState == null) {
			return;
		}
		Heartbeat hb = PlayerControl.CurrentControl.HeartbeatState;
		// While lights are enabled, 01 shows when disconnected, 02 when connected with a weak
		// signal and 03 when the signal is good. A nonzero ConnectLightDisabled hides all three.
		if (AppSettings.ConnectLightDisabled != 0) {
			if (conection01) {
				conection01.SetActive(false);
			}
			if (conection02) {
				conection02.SetActive(false);
			}
			if (conection03) {
				conection03.SetActive(false);
			}
		}
		else if (!hb.IsConnected) {
			if (conection01) {
				conection01.SetActive(true);
			}
			if (conection02) {
				conection02.SetActive(false);
			}
			if (conection03) {
				conection03.SetActive(false);
			}
		}
		else if (!hb.IsGoodSignal) {
			if (conection01) {
				conection01.SetActive(false);
			}
			if (conection02) {
				conection02.SetActive(true);
			}
			if (conection03) {
				conection03.SetActive(false);
			}
		}
		else {
			if (conection01) {
				conection01.SetActive(false);
			}
			if (conection02) {
				conection02.SetActive(false);
			}
			if (conection03) {
				conection03.SetActive(true);
			}
		}
		// SimulateUI is kept hidden every frame while this screen updates, and DoCreateRoleSuccess
		// is what reactivates it.
		if (SimulateUI.ObjectInstance && SimulateUI.ObjectInstance.gameObject.activeSelf) {
			SimulateUI.ObjectInstance.gameObject.SetActive(false);
		}
	}
	#endregion
	/// <summary>
	/// Returns 1 for any empty field, a gender ID of 2 or an area ID of 0. It returns 2 for a name
	/// under two characters and 3 for one over eight, so "A" gives 2 and "Alex" gives 0.
	/// </summary>
	private int CheckInput(string playerName, byte playerGender, string playerAge, string phoneNumber, byte playerArea) {
		if (string.IsNullOrEmpty(playerName) || playerGender == 2 || string.IsNullOrEmpty(playerAge) || string.IsNullOrEmpty(phoneNumber) || playerArea == 0) {
			return 1;
		} else if (playerName.Length < 2) {
			return 2;
		} else if (playerName.Length > 8) {
			return 3;
		}
		return 0;
	}

	public void NameCheck() {
		_view.SetActivePage(UI_001.ActivePageEnum.Hide);
	}

	/// <summary>
	/// When the screen is not ready, the success path runs whatever the result. Otherwise 0
	/// succeeds and any other value returns the player to data entry.
	/// </summary>
	public void DoCreateRoleResult(byte result) {
		if (!IsReady) {
			StartCoroutine(DoCreateRoleSuccess());
		}
		else if (result == 0) {
			_view.SetActivePage(UI_001.ActivePageEnum.CreateRoleSuccess);
			StartCoroutine(DoCreateRoleSuccess());
		}
		else {
			_view.SetActivePage(UI_001.ActivePageEnum.InputPersonalData);
		}
	}

	/// <summary>
	/// Static, so it reaches this screen through UIStation. After two seconds it opens an inactive
	/// SimulateUI, else ChamberUI if live play is open, else SimulateUI. Only the last two branches
	/// set ClientState.Entered.
	/// </summary>
	public static System.Collections.IEnumerator DoCreateRoleSuccess() {
		yield return new WaitForSeconds(2f);
		if (SimulateUI.ObjectInstance && !SimulateUI.ObjectInstance.gameObject.activeSelf) {
			SimulateUI.ObjectInstance.gameObject.SetActive(true);
			UIStation.Class<SimulateUI>().Show();
		}
		else if (Login.Instance.IsOpenLive) {
			UIStation.Class<ChamberUI>().Show();
			if(!ClientTask.Instance.IsState(ClientState.Entered)){
				ClientTask.Instance.State = ClientState.Entered;
			}
		}
		else {
			UIStation.Class<SimulateUI>().Show();
			if(!ClientTask.Instance.IsState(ClientState.Entered)){
				ClientTask.Instance.State = ClientState.Entered;
			}
		}
		if ( UIStation.Exist<CreateUI>() && UIStation.Class<CreateUI>().Visible) {
			UIStation.Class<CreateUI>().Hide();
		}
	}
}
