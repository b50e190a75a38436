/*
 * Drives loading overlays from a list of models sorted by Kind. Loading.Show adds or removes the
 * model for a kind through LoadingUIModelList. Each frame, Loading.Update passes only the model at
 * index 0 to OnUpdate and enables a screen-sized collider while any model exists. Models push
 * themselves to a shared view through GUIView and SetModel, with DownloadModel using FtpLoadingUI
 * instead of LoadingUI. A touch on the collider queues ScreenMaskTouchedEvent, which MaskModel
 * handles by removing its kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingUIModelList : List<LoadingUIModel>
{
	/// <summary>
	/// Creates the model for the kind, appends it and re-sorts so the lowest Kind value is at index
	/// 0; the new model is returned even when it is not on top.
	/// </summary>
	public LoadingUIModel AddModel(LoadingKind kind)
	{
		LoadingUIModel model = LoadingUIModelCreater.Create(kind);
		this.Add(model);
		ListGenernicExtention.InsertionSort(this, CompareByPriority);
		LoadingUIModel preTopPriorityModel = Count > 0 ? this[0] : null;
		LoadingUIModel currTopPriorityModel = null;
		if (TryGetTopPriorityModle(out currTopPriorityModel)
				&& currTopPriorityModel != preTopPriorityModel)
		{
			currTopPriorityModel.OnShow();
		}
		return model;
	}

	/// <summary>
	/// Walks backward so RemoveAt does not skip the next item; every model of the kind is hidden
	/// and removed, and nothing happens if none matches.
	/// </summary>
	public void RemoveModel(LoadingKind kind)
	{
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (this[i].Kind == kind)
			{
				this[i].OnHide();
				this.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Sorts ascending by Kind value, so a lower Kind takes the top slot.
	/// </summary>
	public int CompareByPriority(LoadingUIModel model1, LoadingUIModel model2)
	{
		if (model1.Kind > model2.Kind)
			return 1;
		if (model1.Kind < model2.Kind)
			return -1;
		return 0;
	}

	public bool TryGetTopPriorityModle(out LoadingUIModel model)
	{
		if (this.Count > 0)
		{
			model = this[0];
			return true;
		}
		model = null;
		return false;
	}

	public bool ContainsModelKind(LoadingKind kind)
	{
		foreach (LoadingUIModel model in this)
		{
			if (model.Kind == kind)
			{
				return true;
			}
		}
		return false;
	}
}

public static class LoadingUIModelCreater
{
	public static LoadingUIModel Create(LoadingKind kind)
	{
		switch (kind)
		{
			case LoadingKind.ServerConnect:
				return new ServerConnectModel();
			case LoadingKind.UpdateAndDownload:
				return new DownloadModel();
			case LoadingKind.GameUI:
				return new GameUILoadModel();
			case LoadingKind.ScreenMasked:
				return new MaskModel();
		default:
			return new LoadingUIModel();
		}
	}
}

public class Loading : MonoBehaviour
{
	private Loading()
	{
	}

	private static Loading _instance = null;

	public static Loading Instance
	{
		get
		{
			if (_instance == null)
			{
				// Created on first access as a child of the 2D UI root and hidden from the
				// hierarchy window.
				_instance = CommonUnity.AddChildren<Loading>(App.UIGameObject2D.gameObject);
				_instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
			}
			return _instance;
		}
	}

	private BoxCollider _plane;

	/// <summary>
	/// Built on first use: the collider's local size is the screen's pixel size divided by the
	/// lossy scale, so its world size matches the screen in pixels. It sits on the UI layer, and a
	/// click queues ScreenMaskTouchedEvent.
	/// </summary>
	private BoxCollider _coveredPlane
	{
		get
		{
			if (_plane == null)
			{
				_plane = gameObject.AddComponent<BoxCollider>();
				_plane.center = Vector3.zero;
				_plane.size = new Vector3(
					Screen.width / transform.lossyScale.x,
					Screen.height / transform.lossyScale.y,
					0);
				_plane.gameObject.layer = LayerMask.NameToLayer("UI");
				UIEventListener.Get(gameObject).onClick = (go) => { 
					UnitySingletonPersistent<GameEventManager>.Instance.QueueEvent(new ScreenMaskTouchedEvent());
				};
			}
			return _plane;
		}
	}

	private LoadingUIModelList _loadingModles = new LoadingUIModelList();

	/// <summary>
	///显示或者隐藏loading画面
	/// </summary>
	public LoadingUIModel Show(bool visible, LoadingKind kind)
	{
		CommonFunction.DebugMsg(string.Format("Show Loading UI {0} {1}", kind, visible));
		if (visible)
		{
			LoadingUIModel model = _loadingModles.AddModel(kind);
			// Runs an update at once, so the new top model reaches its view without waiting a
			// frame.
			this.Update();
			return model;
		}
		else
		{
			_loadingModles.RemoveModel(kind);
			LoadingUIModel model;
			if (_loadingModles.TryGetTopPriorityModle(out model))
			{
				// After removal, the view of the remaining top model is refreshed.
				model.GUIView.Reflash();
			}
		}
		return null;
	}

	void Awake()
	{
		// Reading the property here creates the collider early, and it starts disabled until a
		// model exists.
		_coveredPlane.enabled = false;
		this.transform.localPosition = Vector3.zero;
	}

	public void Update()
	{
		LoadingUIModel model = null;
		if (_loadingModles.TryGetTopPriorityModle(out model))
		{
			model.OnUpdate();
			// The collider is active while any model is listed, including a hidden one.
			_coveredPlane.enabled = true;
		}
		else
		{
			_coveredPlane.enabled = false;
		}
	}

	public bool ContainsKind(LoadingKind kind)
	{
		return _loadingModles.ContainsModelKind(kind);
	}

	void OnDestroy()
	{
		_plane = null;
	}

	private void OnApplictionPause(bool isPause)
	{
		if (PlayerControl.CurrentControl != null)
		{
			PlayerControl.CurrentControl.SendLoginOffline(PlayerControl.GameExitType.HomeButton);
		}
	}
}

public class LoadingUIModel
{

	public float CurrValue
	{
		set
		{
			// Maps value into 0 to 1 between Minimun and Maximum (for example, 50 with 0 and 200
			// gives 0.25) and pushes the model to the view.
			this.Progress = (value - Minimun) / (Maximum - Minimun);
			OnUpdate();
		}
	}

	public bool ShowMessage;
	public bool ShowProgressLabel;
	public bool IsAsk;
	public string AskText = string.Empty;
	public System.Action AskAction;

	public LoadingKind Kind = LoadingKind.Normal;
	public bool Visible = true;
	public string Message = string.Empty;
	public float Maximum;
	public float Minimun;
	public float Progress;

	/// <summary>
	/// Static, so every model using the base GUIView shares one LoadingUI; DownloadModel keeps its
	/// own.
	/// </summary>
	private static ISyncUI _view = null;

	public virtual ISyncUI GUIView
	{
		get
		{
			if (_view == null)
			{
				_view = UIStation.Class<LoadingUI>();
			}
			return _view;
		}
	}

	public LoadingUIModel()
	{
	}

	public virtual void OnUpdate()
	{
		this.GUIView.SetModel(this);
	}

	public void ShowGUI()
	{
		Visible = true;
		if (this.GUIView != null)
		{
			this.GUIView.Reflash();
		}
	}

	public virtual void OnShow()
	{
	}

	/// <summary>
	/// Setting Visible to false and refreshing hides the view when it still holds this model's
	/// data.
	/// </summary>
	public virtual void OnHide()
	{
		Visible = false;
		this.GUIView.Reflash();
	}
}

public class ServerConnectModel : LoadingUIModel, IEventListener
{
	private float _showTimeElapsed;
	public float ConnnectTimeLimit = 6f;
	private bool _updateEnable = true;
	private float _firstLoginDuplicateLoginTime = 0f;

	public ServerConnectModel()
	{
		this.Kind = LoadingKind.ServerConnect;
		ShowMessage = true;
		ShowProgressLabel = false;
		Message = "正在連線";
		Visible = false; // default false, wait to when ServerConnectKind coming to set visible.
		UnitySingletonPersistent<GameEventManager>.Instance.AddListener(this, GameEvent.Name<LoginResultEvent>());
	}

	bool IEventListener.HandleEvent(IEvent evt)
	{
		if (evt is LoginResultEvent)
		{
			LoginResultEvent loginResult = (evt as LoginResultEvent);
			// Records the time of the first DuplicateLogin result; that time is cleared again when
			// the dialog is shown for it.
			if (_firstLoginDuplicateLoginTime == 0f && loginResult.ResultCode == (int)Result.DuplicateLogin)
			{
				_firstLoginDuplicateLoginTime = Time.time;
			}
			// Closes the overlay and shows the result dialog for any failure code other than
			// DuplicateLogin, or for a DuplicateLogin more than 15 s after the first. For example,
			// with the first at 100 s, a repeat at 110 s is ignored and one at 116 s closes it.
			if (loginResult.ResultCode != (int)Result.DuplicateLogin
				&& loginResult.ResultCode > (int)Result.Success
				|| Time.time - _firstLoginDuplicateLoginTime > 15f && loginResult.ResultCode == (int)Result.DuplicateLogin)
			{
				if (loginResult.ResultCode == (int)Result.DuplicateLogin)
				{
					_firstLoginDuplicateLoginTime = 0;
				}
				Loading.Instance.Show(false, LoadingKind.ServerConnect);
				Login.Instance.ShowLoginResultDialog(loginResult.ResultCode);
			}
			// Every LoginResultEvent is reported as handled, whether or not it closed the overlay.
			return true;
		}
		return false;
	}

	public override void OnUpdate()
	{
		// The model is pushed to the view before the pause check, so the view stays in sync while
		// the timeout prompt is open.
		base.OnUpdate();
		if (!_updateEnable)
		{
			return;
		}
		_showTimeElapsed += Time.deltaTime;

		// 顯示文字和關閉判斷
		if (_showTimeElapsed > 1.5f)
		{
			ShowGUI();
		}

		// While disconnected and under the 6 s limit, a login attempt is made every frame; past
		// the limit, updates stop until the prompt is answered, which restarts the timer.
		if (ClientTask.Instance.IsState(ClientState.ConnectNone))
		{
			if (_showTimeElapsed < ConnnectTimeLimit)
			{
				if (UIStation.Exist<CreateUI>() || PlayerControl.CurrentControl.NeverLoginSuccessfully)
				{
					Login.Instance.DoLogin();
				}
				else
				{
					Login.Instance.ReconnectWithPeriod();
				}
			}
			else
			{
				_updateEnable = false;
				PromptDialog.Instance.ShowMessageAsk("連不到伺服器，請確認您的網路狀況，或是否重複登入", (action) =>
				{
					_showTimeElapsed = 0f;
					_updateEnable = true;
				});
			}
		}
		else if (ClientTask.Instance.IsState(ClientState.Login))
		{
			// Reaching Login resets the timer, so the timeout counts from the last disconnect.
			_showTimeElapsed = 0;
		}
	}

	public override void OnShow()
	{
		_showTimeElapsed = 0f;
	}

	public override void OnHide()
	{
		_showTimeElapsed = 0f;
		// Detaches the listener that the constructor added, so a hidden model stops reacting to
		// login results.
		UnitySingletonPersistent<GameEventManager>.Instance.DetachListener(this, GameEvent.Name<LoginResultEvent>());
		base.OnHide();
	}
}

public class GameUILoadModel : LoadingUIModel
{
	private float _showTimeElapsed;

	public GameUILoadModel()
	{
		Visible = false; // default false, wait to when GameUIKind coming to set visible.
		ShowProgressLabel = false;
		ShowMessage = true;
		Initial();
	}

	private void Initial()
	{
		Kind = LoadingKind.GameUI;
		Message = "正在讀取";
	}

	public override void OnUpdate()
	{
		_showTimeElapsed += Time.deltaTime;
		if (_showTimeElapsed > 1.5f)
		{
			ShowGUI();
		}
		// Removes its own kind when progress reaches exactly 1; base.OnUpdate still pushes the
		// final state afterwards.
		if (Progress == 1)
		{
			Loading.Instance.Show(false, LoadingKind.GameUI);
		}
		base.OnUpdate();
	}

	public override void OnShow()
	{
		_showTimeElapsed = 0;
	}
}

public class DownloadModel : LoadingUIModel
{
	public DownloadModel()
	{
		Visible = true;
		ShowProgressLabel = true;
		ShowMessage = true;
		Initial();
	}

	private static ISyncUI _view = null;
	public override ISyncUI GUIView
	{
		get
		{
			if (_view == null)
			{
				// Download progress uses FtpLoadingUI, shared by all download models through this
				// static.
				_view = UIStation.Class<FtpLoadingUI>();
			}
			return _view;
		}
	}

	private void Initial()
	{
		Kind = LoadingKind.UpdateAndDownload;
	}
}

public class MaskModel : LoadingUIModel, IEventListener
{
	public MaskModel()
	{
		// Never shown, so it only blocks input through the screen collider that Loading enables
		// while any model exists.
		Visible = false;
		ShowProgressLabel = false;
		ShowMessage = false;
		Kind = LoadingKind.ScreenMasked;
		UnitySingletonPersistent<GameEventManager>.Instance.AddListener(this, GameEvent.Name<ScreenMaskTouchedEvent>());
	}

	bool IEventListener.HandleEvent(IEvent evt)
	{
		if (evt is ScreenMaskTouchedEvent)
		{
			// A touch on the screen collider removes every model of the masked kind.
			Loading.Instance.Show(false, LoadingKind.ScreenMasked);
			return true;
		}
		return false;
	}
}
