/*
 * A quiz answer screen. Create finds five root groups and the answer buttons under the cloned
 * prefab, gives each button a scale tween and binds it to DoAnswer with a 1-based answer number.
 * SetActivePage drives the screen: it stops any running coroutines, sets which roots are shown and
 * toggles the effects for the chosen state. The SelectAnswer state starts a countdown-effect
 * coroutine and a DoUnanswer timer. Either a button press or the timer expiring raises
 * OnSubmitAnswer once, and a non-null _coUnanswer is the shared flag both paths check.
 * AnswerButtons must be set before SelectAnswer is shown.
 */
using System.Collections;
using System;
using UnityEngine;

public class UI_003 : UIControl
{
	/// <summary>
	/// Receives the chosen answer, 1 to 4, when a button is pressed, or 0 when the answer time runs
	/// out.
	/// </summary>
	public Action<byte> OnSubmitAnswer;

	GameObject _GoPlayer;

	/// <summary>
	/// Index 0 holds the status area that contains the challenger label and feeds
	/// ConnectStateViewPage. Indexes 1 to 3 hold the two-, three- and four-choice button groups.
	/// Index 4 is the timeout overlay.
	/// </summary>
	GameObject[] _GoRoots = new GameObject[5];

	GameObject _GoQuestion;

	/// <summary>
	/// Row i holds i+2 buttons. A button is addressed as [row][answer-1].
	/// </summary>
	GameObject[][] _selectButtons = new GameObject[][] {
		new GameObject[2],	// 二選一
		new GameObject[3],	// 三選一
		new GameObject[4]	// 四選一
	};

	public GameObject SelectAnswerEffect;	// 答題時特效
	/// <summary>
	/// Two stages of the countdown effect. PlayEffect(Count) switches only stage 0 on or off and
	/// always turns stage 1 off. Only PlayeCountEffect turns stage 1 on.
	/// </summary>
	public GameObject[] CountEffect = new GameObject[2];	// 倒數計時特效
	public GameObject WinEffect;			// 答對特效
	public GameObject FinalWinEffect;		// 最終答對特效
	public GameObject LoseEffect;			// 答錯特效
	public GameObject AdvertisingEffect;	// 廣告特效
	GameObject TimeoutObject;				// 問題超時過場


	UILabel _answerQuestionLabel;

	UILabel _answerChallengersLabel;

	public enum ActivePageEnum
	{
		Hide,
		ShowQuestion,
		SelectAnswer,
		AnswerOK,
		AnswerLastOK,	// 最後一題
		AnswerError,
		AnswerTimeout,	// 答題超時
		Advertise,
	}

	public enum EffectEnum
	{
		Count,			// 倒數計時特效
		SelectAnswer,	// 答題時特效
		Win,			// 答對特效
		WinLast,		// 最終答對特效
		Lose,			// 答錯特效
		Advertise,      // 廣告特效
	}

	ConnectStateViewPage _objConnectState;
	PlayerHeadViewPage _objPlayerHead;
	int _answerQuestion;            //當前個人題數
	/// <summary>
	/// Compared with 2, 3 and 4 in SetActivePage. Any other value shows no button group.
	/// </summary>
	int _answerButtons;
	uint _answerChallengers;        //當前挑戰人數
	ActivePageEnum _activePage;
	/// <summary>
	/// Kept so that SetActivePage and DoAnswer can stop these coroutines. DoAnswer and DoUnanswer
	/// set _coUnanswer to null once an answer has been submitted.
	/// </summary>
	IEnumerator _coPlayCountEffect;
	IEnumerator _coUnanswer;

	protected override void Create ()
	{
		PrefabControl Pc;
		Transform Trans;

		Pc = transform.GetComponent<PrefabControl> ();
		Trans = Pc.CloneObject.transform;
		_GoRoots[0] = Trans.Find ("G00").gameObject;
		_GoRoots[1] = Trans.Find ("G01").gameObject;
		_GoRoots[2] = Trans.Find ("G02").gameObject;
		_GoRoots[3] = Trans.Find ("G03").gameObject;
		_GoRoots[4] = Trans.Find ("G04").gameObject;		// 答題超時過場
		_GoQuestion = Trans.Find ("Question").gameObject;
		_objConnectState = new ConnectStateViewPage (_GoRoots[0]);
		_answerQuestionLabel = Trans.Find("Question/L02").GetComponent<UILabel>();
		_answerChallengersLabel = Trans.Find("G00/L01").GetComponent<UILabel>();

		// 答題選單
		_selectButtons[0][0] = _GoRoots [1].transform.Find ("Button A").gameObject;
		_selectButtons[0][1] = _GoRoots [1].transform.Find ("Button B").gameObject;
		_selectButtons[1][0] = _GoRoots [2].transform.Find ("Button A").gameObject;
		_selectButtons[1][1] = _GoRoots [2].transform.Find ("Button B").gameObject;
		_selectButtons[1][2] = _GoRoots [2].transform.Find ("Button C").gameObject;
		_selectButtons[2][0] = _GoRoots [3].transform.Find ("Button A").gameObject;
		_selectButtons[2][1] = _GoRoots [3].transform.Find ("Button B").gameObject;
		_selectButtons[2][2] = _GoRoots [3].transform.Find ("Button C").gameObject;
		_selectButtons[2][3] = _GoRoots [3].transform.Find ("Button D").gameObject;
		for(int i = 0; i < _selectButtons.Length; i++)
		{
			for( int j = 0; j < _selectButtons[i].Length; j++)
			{
				// Each button grows to 1.3 times its size over 0.2 seconds. The tween stays
				// disabled until ShowAnswerSelectButton enables it for the chosen button.
				TweenScale ts = _selectButtons [i] [j].AddComponent<TweenScale> ();
				ts.to = new Vector3 (1.3f, 1.3f, 0f);
				ts.duration = 0.2f;
				ts.enabled = false;
			}
		}

		// 答題選項繫結事件
		UIEventListener.Get (_selectButtons [0][0]).onPress = (go, state) => {
			if( state ) DoAnswer (0, 1);	// 選項、答案
		};
		UIEventListener.Get (_selectButtons [0][1]).onPress = (go, state) => {
			if( state ) DoAnswer (0, 2);
		};
		UIEventListener.Get (_selectButtons [1][0]).onPress = (go, state) => {
			if( state ) DoAnswer (1, 1);
		};
		UIEventListener.Get (_selectButtons [1][1]).onPress = (go, state) => {
			if( state ) DoAnswer (1, 2);
		};
		UIEventListener.Get (_selectButtons [1][2]).onPress = (go, state) => {
			if( state ) DoAnswer (1, 3);
		};
		UIEventListener.Get (_selectButtons [2][0]).onPress = (go, state) => {
			if( state ) DoAnswer (2, 1);
		};
		UIEventListener.Get (_selectButtons [2][1]).onPress = (go, state) => {
			if( state ) DoAnswer (2, 2);
		};
		UIEventListener.Get (_selectButtons [2][2]).onPress = (go, state) => {
			if( state ) DoAnswer (2, 3);
		};
		UIEventListener.Get (_selectButtons [2][3]).onPress = (go, state) => {
			if( state ) DoAnswer (2, 4);
		};

		_GoPlayer = Trans.Find ("Player").gameObject;
		_objPlayerHead = new PlayerHeadViewPage (_GoPlayer);
		// The player name is blank until a page that shows the player fills it from PlayerControl.
		_objPlayerHead.ShowName = string.Empty;		// 暫時改為空字串

		TimeoutObject = _GoRoots [4];
		// The timeout overlay starts hidden. Only the AnswerTimeout page shows it.
		TimeoutObject.SetActive (false);
	}

	void Update()
	{
		// The connection state is polled only while some page is visible.
		if( _activePage != ActivePageEnum.Hide )
		{
			_objConnectState.Update ();
		}
	}

	// 當前題數
	public int CurrentQuestion
	{
		get {return _answerQuestion;}
		set
		{
			_answerQuestion = value;
			// The setter also refreshes the label. The getter returns the cached value.
			_answerQuestionLabel.text = value.ToString();
		}
	}

	// 當前挑戰人數
	public uint CurrentChallengers
	{
		get {return _answerChallengers;}
		set
		{
			_answerChallengers = value;
			_answerChallengersLabel.text = value.ToString();
		}
	}


	// 答題選數量
	public int AnswerButtons
	{
		get {return _answerButtons;}
		set {_answerButtons = value;}
	}

	// 設定顯示主要畫面
	public void SetActivePage(UI_003.ActivePageEnum aEnum)
	{
		// Stopping both coroutines first means that leaving SelectAnswer halts the countdown and
		// the pending timeout before the new state is applied.
		if (_coUnanswer != null)
			StopCoroutine (_coUnanswer);
		if (_coPlayCountEffect != null)
			StopCoroutine (_coPlayCountEffect);

		_activePage = aEnum;
		switch (aEnum)
		{
		case ActivePageEnum.Hide:
			_GoRoots[0].SetActive(false);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			_GoRoots[3].SetActive(false);
			_GoPlayer.SetActive(false);
			_GoQuestion.SetActive(false);
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise, false);
			ShowTimeoutObject(false);
			break;
		case ActivePageEnum.ShowQuestion:
			_GoRoots[0].SetActive(true);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			_GoRoots[3].SetActive(false);
			_GoPlayer.SetActive(true);
			_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
			_GoQuestion.SetActive(true);
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise,false);
			ShowTimeoutObject(false);
			break;
		case ActivePageEnum.SelectAnswer:
			_GoRoots[0].SetActive(true);
			// Only the group that matches the choice count is shown. For example, AnswerButtons 3
			// shows only _GoRoots[2].
			_GoRoots[1].SetActive(_answerButtons == 2);
			_GoRoots[2].SetActive(_answerButtons == 3);
			_GoRoots[3].SetActive(_answerButtons == 4);
			_GoPlayer.SetActive(true);
			_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
			_GoQuestion.SetActive(true);
			// All nine buttons are reset here, including those in hidden groups, so a previous
			// answer's grey tint and scale are cleared.
			ShowSelectButtons ();
			PlayEffect(EffectEnum.Count, true);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise,false);
			// The countdown effect and the answer timer run side by side. The timer alone decides
			// when the answer time expires.
			_coPlayCountEffect = PlayeCountEffect();
			_coUnanswer = DoUnanswer ();
			StartCoroutine(_coPlayCountEffect);
			StartCoroutine(_coUnanswer);
			ShowTimeoutObject(false);
			break;
		// Roots and the timeout overlay are left as they were. Only the effects change.
		case ActivePageEnum.AnswerOK:
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, true);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise,false);
			break;
		case ActivePageEnum.AnswerLastOK:
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast, true);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise,false);
			ShowTimeoutObject(false);
			break;
		case ActivePageEnum.AnswerError:
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			// The lose effect plays only when the timeout overlay exists and is hidden, so it is
			// not shown over the timeout overlay.
			PlayEffect(EffectEnum.Lose, (TimeoutObject != null && TimeoutObject.activeSelf == false));
			PlayEffect(EffectEnum.Advertise,false);
			break;
		case ActivePageEnum.AnswerTimeout:
			_GoRoots[0].SetActive(true);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			_GoRoots[3].SetActive(false);
			_GoPlayer.SetActive(true);
			_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
			_GoQuestion.SetActive(true);
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise,false);
			ShowTimeoutObject(true);
			break;
		case ActivePageEnum.Advertise:
			_GoRoots[0].SetActive(true);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			_GoRoots[3].SetActive(false);
			_GoPlayer.SetActive(true);
			_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
			_GoQuestion.SetActive(true);
			PlayEffect(EffectEnum.Count, false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win,false);
			PlayEffect(EffectEnum.WinLast,false);
			PlayEffect(EffectEnum.Lose,false);
			PlayEffect(EffectEnum.Advertise, true);
			ShowTimeoutObject(false);
			break;
		}
	}

	void ShowTimeoutObject(bool value)
	{
		// SetActive is called only when the state actually changes.
		if (TimeoutObject != null && TimeoutObject.activeSelf != value) {
			TimeoutObject.SetActive (value);
		}
	}

	// 播放特效
	void PlayEffect(EffectEnum aEnum, bool isPlay)
	{
		switch (aEnum) {
		case EffectEnum.Count:
			if( CountEffect[0] != null ) CountEffect[0].SetActive(isPlay);
			if( CountEffect[1] != null ) CountEffect[1].SetActive(false);
			break;
		case EffectEnum.SelectAnswer:
			if( SelectAnswerEffect != null ) SelectAnswerEffect.SetActive(isPlay);
			break;
		case EffectEnum.Win:
			if( WinEffect != null ) WinEffect.SetActive(isPlay);
			break;
		case EffectEnum.WinLast:
			if( FinalWinEffect != null ) FinalWinEffect.SetActive(isPlay);
			break;
		case EffectEnum.Lose:
			if( LoseEffect != null ) LoseEffect.SetActive(isPlay);
			break;
		case EffectEnum.Advertise:
			if( AdvertisingEffect != null ) AdvertisingEffect.SetActive(isPlay);
			break;
		}
	}

	void DoAnswer(int index, byte answer)
	{
		// When no timer is pending, for example after an earlier press or after the timeout has
		// already fired, the press is ignored. This means only the first answer counts.
		if(_coUnanswer == null) return;
		StopCoroutine(_coUnanswer);
		_coUnanswer = null;
		if (_coPlayCountEffect != null)
			StopCoroutine(_coPlayCountEffect);
		_coPlayCountEffect = null;
		AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
		// For example, DoAnswer(2, 3) highlights _selectButtons[2][2], which is Button C of the
		// four-choice group.
		ShowAnswerSelectButton(_selectButtons[index][answer-1]);
		if(OnSubmitAnswer != null)
		{
			OnSubmitAnswer(answer);
		}
	}

	/// <summary>
	/// Runs only when both count stages are assigned. It turns off looping on stage 0's
	/// ParticleSystem (found on its PrefabControl clone) and waits until it stops. It then swaps to
	/// stage 1, plays the countdown sound and waits for stage 1 in the same way. If stage 0 has no
	/// ParticleSystem, the swap happens at once and stage 1 is not waited on.
	/// </summary>
	IEnumerator PlayeCountEffect()
	{
		PrefabControl pc = null;
		ParticleSystem ps = null;
		if (CountEffect [0] != null && CountEffect [1] != null) {
			if ((pc = CountEffect [0].GetComponent<PrefabControl> ()) != null) {
				if ((ps = pc.CloneObject.GetComponent<ParticleSystem> ()) != null) {
					ps.loop = false;
					while (ps.isPlaying) {
						// Waits one frame per check.
						yield return 0;
					}
				}
			}
			CountEffect [0].SetActive (false);
			CountEffect [1].SetActive (true);
			AudioClipManager.Instance.PlayAudio (eSoundItem.AnswerCountdown);
			// ps is still null here when stage 0 had no ParticleSystem, and in that case the
			// second wait is skipped.
			if (ps != null) {
				if ((pc = CountEffect [1].GetComponent<PrefabControl> ()) != null) {
					if ((ps = pc.CloneObject.GetComponent<ParticleSystem> ()) != null) {
						ps.loop = false;
						while (ps.isPlaying) {
							yield return 0;
						}
					}
				}
			}
		}
	}

	IEnumerator DoUnanswer()
	{
		// Waits AppSettings.AnswerTime seconds. SetActivePage or DoAnswer can stop it before then.
		yield return new WaitForSeconds (AppSettings.AnswerTime);
		_coPlayCountEffect = null;
		if(_coUnanswer != null)
		{
			// The flag is cleared before the callback runs, so any later press makes DoAnswer
			// return early.
			_coUnanswer = null;
			if(OnSubmitAnswer != null)
			{
				OnSubmitAnswer((byte)0);
			}
			// Passing null matches no button, so every button is disabled and greyed and no
			// selection effect appears.
			ShowAnswerSelectButton (null);
		}
	}

	void ShowSelectButtons()
	{
		for(int i = 0; i < _selectButtons.Length; i++)
		{
			for( int j = 0; j < _selectButtons[i].Length; j++)
			{
				_selectButtons[i][j].GetComponent<UIImageButton>().isEnabled = true;
				TweenScale ts = _selectButtons [i] [j].GetComponent<TweenScale> ();
				ts.enabled = false;
				_selectButtons[i][j].transform.localScale = Vector3.one;
				_selectButtons[i][j].transform.Find("Background").GetComponent<UISprite>().color = Color.white;
				_selectButtons[i][j].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Disables every button. The chosen one scales up and receives SelectAnswerEffect at its
	/// position, and every other button's background turns grey.
	/// </summary>
	void ShowAnswerSelectButton(GameObject go)
	{
		for(int i = 0; i < _selectButtons.Length; i++)
		{
			for( int j = 0; j < _selectButtons[i].Length; j++)
			{
				_selectButtons[i][j].GetComponent<UIImageButton>().isEnabled = false;
				if(_selectButtons[i][j] == go)
				{
					TweenScale ts = _selectButtons [i] [j].GetComponent<TweenScale> ();
					ts.enabled = true;
					ts.ResetToBeginning();
					SetCountEffectPosition(go);
					PlayEffect(EffectEnum.SelectAnswer, true);
				}
				else
				{
					_selectButtons[i][j].transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
				}
			}
		}
	}

	// 設定計時特效位置
	void SetCountEffectPosition(GameObject go)
	{
		// Moves SelectAnswerEffect onto the chosen button. It does nothing for a null button or an
		// unassigned effect.
		if(go == null) return;
		if(SelectAnswerEffect == null) return;
		SelectAnswerEffect.transform.position = go.transform.position;
	}

}
