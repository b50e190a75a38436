/*
 * Runs a timed three-choice question screen, driven from outside through SetActivePage and the
 * QuestionOrder, Question, CorrectNum and CostSeconds properties. ShowQuestion resets the buttons
 * and starts a ten-second countdown coroutine. A button press, or the end of the countdown, locks
 * the buttons and reports the choice through OnSubmitAnswer: 1 to 3 for a button, 0 for no answer.
 * The caller then switches to AnswerOK or AnswerError and may call ShowCorrectAnswer. Result shows
 * the totals, and its button may post a Facebook feed before hiding all UI and calling
 * GotoLiveChamberOrKnowledgeQuiz.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableEnum;
using System;
using Facebook;	

public class UI_015 : UIControl
{
	public enum ActivePageEnum
	{
		Hide,
		EnterWaitStartQuestion,
		ShowQuestion,
		AnswerOK,
		AnswerError,
		Result,
		FBFeed,
	}

	public enum EffectEnum
	{
		SelectAnswer,
		Win,
		Lose,
	}

	/// <summary>
	/// Only indexes 0 to 2 are filled. They hold the waiting header, the question and buttons, and
	/// the result panel.
	/// </summary>
	private GameObject[] _GoRoots = new GameObject[5];
	/// <summary>
	/// Index 0 is the question number, 1 the question text, and 2 to 4 the labels of buttons A to
	/// C.
	/// </summary>
	private UILabel[] _labQuestion = new UILabel[5];
	private GameObject _GoQuestion;
	private GameObject _GoTimer;
	private UILabel _labTimer;
	private UILabel _labCorrectNum;
	private GameObject[] _selectButtons = new GameObject[3];
	/// <summary>
	/// Receives the chosen answer: 1 to 3 for buttons A to C, or 0 when the timer runs out.
	/// </summary>
	public Action<byte> OnSubmitAnswer;

	/// <summary>
	/// The effect objects may be left unassigned; PlayEffect and SetCountEffectPosition skip them
	/// when null.
	/// </summary>
	public GameObject SelectAnswerEffect;
	public GameObject WinEffect;
	public GameObject LoseEffect;

	private UILabel _labResultCorrectNum;
	private UILabel _labResultSecond;
	private GameObject _GoResultButton;

	private byte _questionOrder;
	private byte _correctNum;
	/// <summary>
	/// Holds milliseconds, not seconds: it is divided by 1000 wherever it is shown.
	/// </summary>
	private uint _costSeconds;

	private ActivePageEnum _activePage;

	private IEnumerator _coPlayTimer;
	/// <summary>
	/// Is true while a question waits for input. PlayTimer reads it on expiry to decide whether to
	/// report a non-answer.
	/// </summary>
	private bool _isUnanswer;


	protected override void Create()
	{
		PrefabControl pc = GetComponent<PrefabControl>();
		Transform obj = pc.CloneObject.transform;


		GetObject(obj, "G00", out _GoRoots[0]);
		GetObject(obj, "G01", out _GoRoots[1]);
		GetObject(obj, "G02", out _GoRoots[2]);
		GetObject(obj, "time", out _GoTimer);
		GetObject(obj, "Question", out _GoQuestion);
		GetObject<UILabel>(obj, "L04", out _labCorrectNum);

		GetObject<UILabel>(_GoTimer, "time", out _labTimer);

		_selectButtons[0] = _GoRoots[1].transform.Find("Button A").gameObject;
		_selectButtons[1] = _GoRoots[1].transform.Find("Button B").gameObject;
		_selectButtons[2] = _GoRoots[1].transform.Find("Button C").gameObject;
		// Each button gets a disabled TweenScale that grows it to 1.3 times its size over 0.2 s.
		// It is replayed to highlight a chosen or correct answer.
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			var ts = _selectButtons[i].AddComponent<TweenScale>();
			ts.to = new Vector3(1.3f, 1.3f, 0);
			ts.duration = 0.2f;
			ts.enabled = false;
		}

		_labQuestion[0] = _GoQuestion.transform.Find("L01").GetComponent<UILabel>();
		_labQuestion[1] = _GoQuestion.transform.Find("L02").GetComponent<UILabel>();
		_labQuestion[2] = _selectButtons[0].transform.Find("Label").GetComponent<UILabel>();
		_labQuestion[3] = _selectButtons[1].transform.Find("Label").GetComponent<UILabel>();
		_labQuestion[4] = _selectButtons[2].transform.Find("Label").GetComponent<UILabel>();
		// Reacts on press-down only, so the release event does not submit a second time. Buttons
		// A, B and C submit 1, 2 and 3.
		UIEventListener.Get(_selectButtons[0]).onPress = delegate(GameObject obj2, bool state)
															{
																if (state)
																	DoAnswer(0, 1);
															};
		UIEventListener.Get(_selectButtons[1]).onPress = delegate(GameObject obj2, bool state)
															{
																if(state)
																	DoAnswer(0, 2);
															};
		UIEventListener.Get(_selectButtons[2]).onPress = delegate(GameObject obj2, bool state)
															{
																if (state)
																	DoAnswer(0, 3);
															};

		GetObject<UILabel>(_GoRoots[2], "L02", out _labResultCorrectNum);
		GetObject<UILabel>(_GoRoots[2], "time", out _labResultSecond);
		GetObject(_GoRoots[2], "Button", out _GoResultButton);

		UIEventListener.Get(_GoResultButton).onClick = delegate(GameObject obj2)
														{
															// Reads feed row 101. Without a Facebook login or
															// without that row, the screen moves on straight
															// away without posting.
															var data = TableData.GetData<R_FBFeed>(101);
															if (FB.IsLoggedIn && data != null)
															{
																var link = AppSettings.FBFeedLinkUrl;
																string caption = data.Caption;
																// Fills the row's content with the correct count and
																// the time in seconds to three decimals; 12345 ms
																// becomes "12.345".
																string text = string.Format(data.Content, _correctNum, ((float)_costSeconds / 1000).ToString("0.000"));
																string pictLink = data.PictureUrl;
																FBController.Instance.Feed(link,
																															caption,
																															string.Empty,
																															text,
																															pictLink,
																															CallbackFBFeed);
															}
															else
																CallbackFBFeed(null);
														};

	}

	/// <summary>
	/// Runs as the feed callback and also directly. Either way it hides every UI and leaves the
	/// screen, whatever the feed result.
	/// </summary>
	private void CallbackFBFeed(FBResult result)
	{
		UIStation.Instance.HideAllUI();
		PlayerControl.CurrentControl.GotoLiveChamberOrKnowledgeQuiz();
	}

	public byte QuestionOrder
	{
		get { return _questionOrder; }
		set
		{
			_questionOrder = value;
			_labQuestion[0].text = value.ToString();
		}
	}

	/// <summary>
	/// Needs at least four entries: the question text followed by the three choice texts.
	/// </summary>
	public string[] Question
	{
		set
		{
			_labQuestion[1].text = value[0].ToString();
			_labQuestion[2].text = value[1].ToString();
			_labQuestion[3].text = value[2].ToString();
			_labQuestion[4].text = value[3].ToString();
		}
	}

	public byte CorrectNum
	{
		get { return _correctNum;  }
		set
		{
			_correctNum = value;
			_labCorrectNum.text = value.ToString();
		}
	}

	public uint CostSeconds
	{
		get { return _costSeconds; }
		set
		{
			_costSeconds = value;
		}
	}

	public void SetActivePage(ActivePageEnum aEnum)
	{
		// Any running countdown is stopped first, so leaving ShowQuestion early never triggers the
		// no-answer report.
		if(_coPlayTimer != null)
			StopCoroutine(_coPlayTimer);
		_activePage = aEnum;
		switch (aEnum)
		{
		case ActivePageEnum.Hide:
			_GoRoots[0].SetActive(false);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, false);
			PlayEffect(EffectEnum.Lose, false);
			break;
		case ActivePageEnum.EnterWaitStartQuestion:
			_GoRoots[0].SetActive(true);
			_GoRoots[1].SetActive(false);
			_GoRoots[2].SetActive(false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, false);
			PlayEffect(EffectEnum.Lose, false);

			// Clears the header for a new round: question number 0, empty question text, timer 0
			// and score 0.
			QuestionOrder = 0;
			_labQuestion[1].text = string.Empty;
			_labTimer.text = "0";
			CorrectNum = 0;
			break;
		case ActivePageEnum.ShowQuestion:
			_GoRoots[0].SetActive(true);
			_GoRoots[1].SetActive(true);
			_GoRoots[2].SetActive(false);
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, false);
			PlayEffect(EffectEnum.Lose, false);

			// Re-enables and resets all three buttons before the countdown starts, undoing the
			// locks and grey tint of the previous question.
			ShowSelectButtons();
			_labTimer.text = "10";
			_isUnanswer = true;
			_coPlayTimer = PlayTimer();
			StartCoroutine(_coPlayTimer);
			break;
		// AnswerOK and AnswerError only switch effects; the panels stay as ShowQuestion left them.
		case ActivePageEnum.AnswerOK:
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, true);
			PlayEffect(EffectEnum.Lose, false);


			break;
		case ActivePageEnum.AnswerError:
			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, false);
			PlayEffect(EffectEnum.Lose, true);
			break;
		case ActivePageEnum.Result:
			_GoRoots[2].SetActive(true);
			_labResultCorrectNum.text = _correctNum.ToString();
			// Shows the stored milliseconds as seconds, for example 45678 becomes "45.678".
			_labResultSecond.text = ((float)_costSeconds / 1000).ToString("0.000");

			PlayEffect(EffectEnum.SelectAnswer, false);
			PlayEffect(EffectEnum.Win, false);
			PlayEffect(EffectEnum.Lose, false);
			break;
		}
	}

	private void PlayEffect(EffectEnum aEnum, bool isPlay)
	{
		switch (aEnum)
		{
		case EffectEnum.SelectAnswer:
			if(SelectAnswerEffect != null)
				SelectAnswerEffect.SetActive(isPlay);
			break;
		case EffectEnum.Win:
			if (WinEffect != null)
				WinEffect.SetActive(isPlay);
			break;
		case EffectEnum.Lose:
			if (LoseEffect != null)
				LoseEffect.SetActive(isPlay);
			break;
		}
	}

	private void DoAnswer(int index, byte answer)
	{
		// Clearing the flag first means a press that lands while the countdown is finishing stops
		// the no-answer report.
		_isUnanswer = false;
		// Ignores presses once DoUnanswer has cleared the coroutine reference after a timeout.
		if (_coPlayTimer == null)
			return;

		AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);
		// Answers are 1-based, so answer 2 highlights _selectButtons[1].
		ShowAnswerSelectButton(_selectButtons[answer - 1]);
		if (OnSubmitAnswer != null)
			OnSubmitAnswer(answer);
	}

	IEnumerator PlayTimer()
	{
		// The extra 0.2 s keeps "10" on screen briefly: after 0.1 s the time left is 10.1 and
		// shows 10, and after 0.3 s it is 9.9 and shows 9.
		float endTime = Time.realtimeSinceStartup + 10.2f;
		yield return null;
		while (true)
		{
			float time = endTime - Time.realtimeSinceStartup;
			// The display is floored and clamped to 0 through 10, so the final frames show 0
			// rather than a negative number.
			_labTimer.text = Mathf.Clamp(Mathf.FloorToInt(time), 0, 10).ToString();
			if (time > 0)
				yield return null;
			else
				break;
		}

		// The no-answer report is sent only if no button was pressed during the whole countdown.
		if (_isUnanswer)
		{
			DoUnanswer();
		}
	}

	private void DoUnanswer()
	{
		// Clearing the reference makes DoAnswer ignore presses until the next ShowQuestion.
		_coPlayTimer = null;
		if (OnSubmitAnswer != null)
			OnSubmitAnswer(0);

		// Passing null locks and greys every button and highlights none.
		ShowAnswerSelectButton(null);
	}

	private void ShowSelectButtons()
	{
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			_selectButtons[i].GetComponent<UIImageButton>().isEnabled = true;
			_selectButtons[i].GetComponent<TweenScale>().enabled = false;
			_selectButtons[i].transform.localScale = Vector3.one;
			_selectButtons[i].transform.Find("Background").GetComponent<UISprite>().color = Color.white;
			_selectButtons[i].SetActive(true);
		}
	}

	/// <summary>
	/// Locks every button. The given one replays its scale tween and gets the select effect on it;
	/// the others are tinted grey.
	/// </summary>
	private void ShowAnswerSelectButton(GameObject go)
	{
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			_selectButtons[i].GetComponent<UIImageButton>().isEnabled = false;
			if (_selectButtons[i] == go)
			{
				var ts = _selectButtons[i].GetComponent<TweenScale>();
				ts.enabled = true;
				ts.ResetToBeginning();
				SetCountEffectPosition(go);
				PlayEffect(EffectEnum.SelectAnswer, true);
			}
			else
			{
				_selectButtons[i].transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Leaves only the button for the 1-based answer visible, with its scale tween restarted and
	/// its tint reset. An answer of 0 hides all three.
	/// </summary>
	public void ShowCorrectAnswer(byte answer)
	{
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			_selectButtons[i].GetComponent<UIImageButton>().isEnabled = false;
			
			_selectButtons[i].GetComponent<TweenScale>().enabled = true;
			_selectButtons[i].GetComponent<TweenScale>().ResetToBeginning();
			
			_selectButtons[i].transform.localScale = Vector3.one;
			_selectButtons[i].transform.Find("Background").GetComponent<UISprite>().color = Color.white;
			_selectButtons[i].SetActive(answer - 1 == i);
		}
	}

	/// <summary>
	/// Moves the select effect onto the chosen button. It does nothing for a null button or when no
	/// effect is assigned.
	/// </summary>
	private void SetCountEffectPosition(GameObject go)
	{
		if (go == null)
			return;

		if (!SelectAnswerEffect)
			return;
		
		SelectAnswerEffect.transform.position = go.transform.position;
	}
}
