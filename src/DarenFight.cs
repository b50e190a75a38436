/*
 * Drives the client side of a timed quiz fight as a coroutine, in a main mode and a traffic mode
 * that differ mainly in how a wrong answer is continued. Requests go out through
 * PlayerControl.CurrentControl. The public callbacks StartQuestion, AnswerResult, UseResult and
 * ContinueResult set flags and fields that the coroutine polls each frame. For each question the
 * order is: wait for StartQuestion, show the question, count down, send an answer or a timeout 0,
 * then wait for AnswerResult to end the question. After the reveal, a correct answer or the final
 * round requests the next question, while a wrong one goes to the continue flow; every UI delegate
 * is null-checked before it is called.
 */
using UnityEngine;
using System.Collections;

public class DarenFight
{
	/// <summary>
	/// The fight coroutines cast this to DarenFightUI or TrafficFightUI; if the cast fails, every
	/// UI step is skipped but the flow still runs.
	/// </summary>
	public UIController FightUI;
	public byte UseItemID;
	private const byte MAX_CONTINUE_NUM = 5;	// 接關最高次數
	private const byte TRAFFIC_MAX_CONTINUE_NUM = 3;	// 交通安全接關最高次數
	/// <summary>
	/// The chosen option sent by SendPlayerAnswer; 0 is the value sent for an unanswered question
	/// on timeout.
	/// </summary>
	public byte Answer;
	public bool IsTimeout;
	/// <summary>
	/// Seconds left, rewritten every frame of the answer loop for UpdateTimer to read; it is set to
	/// 0 on an unanswered timeout.
	/// </summary>
	public float CountdownTime;
	public bool IsContinue;
	public byte PurchasePropID;
	public ushort PurchasePropAmount;
	public bool IsUnanswer;
	/// <summary>
	/// Set by AnswerResult; the answer loop ends only once this is true.
	/// </summary>
	public bool IsAnswered;
	public byte QuestionClass;
	public byte QuestionNumber;
	public ushort CompanyID;
	public ushort ItemAmount;
	public byte UseItemTimes;
	public bool AnswerIsCorrect;
	public byte CorrectAnswer;
	public ushort ObtainScore;
	public uint TotalScore = 0;
	public byte ResultID;
	public byte UseResultID;
	public byte ResultIsSuccess;
	public ushort ResultStageID;
	public ushort StageID;
	public byte CorrectNum;
	public uint ObtainCoin;
	public uint ObtainExp;
	public float SpendSeconds;
	public byte PurchasePropResult;
	private EventLiveResult _resultData = new EventLiveResult ();

	private bool _isEndDialog = false;
	/// <summary>
	/// Continues left in traffic mode, e.g. ContinueNum 1 gives 3 - 1 = 2.
	/// </summary>
	public byte TrafficContinueNum {
		get { return (byte)(TRAFFIC_MAX_CONTINUE_NUM - ContinueNum); }
	}
	/// <summary>
	/// Reset to 0 at the start of each fight; nothing in this class increases it.
	/// </summary>
	public byte ContinueNum;
	/// <summary>
	/// Set by StartQuestion and cleared after each reveal, so each question waits for its own start
	/// call.
	/// </summary>
	private bool _isStartQuestion = false;
	/// <summary>
	/// Set by UseResult; the answer loop waits on it after sending an item request.
	/// </summary>
	private bool _isResponsedUseResult = false;
	public string[] Question = new string[5];
	public bool[] IsShowQuestion = new bool[5];

	/// <summary>
	/// True when the current stage's table row has StageType 1.
	/// </summary>
	public bool PicStageType
	{
		get {
			R_Stage stageData = TableData.GetData<R_Stage>(StageID);
			byte stageType = stageData.StageType;
			stageData = null;
			return (stageType == 1);
		}
	}

	/// <summary>
	/// The coroutine has no exit of its own; between questions it idles waiting on
	/// _isStartQuestion.
	/// </summary>
	public IEnumerator FightProcess ()
	{
		TotalScore = 0;

		DarenFightUI fightUI = this.FightUI as DarenFightUI;
		if(fightUI){
			if( fightUI.InitScene != null ){
				fightUI.InitScene();
			}
		}
		yield return new WaitForSeconds(0.3f);

		Stage stageParticle = CommonObject<Stage>.Object;
		DarenStage darenStage = CommonObject<DarenStage>.Object;
		ContinueNum = 0;
		while (true) {
			IsUnanswer = true;
			IsAnswered = false;
			// Polled each frame until StartQuestion sets the flag.
			while (!_isStartQuestion) {
				yield return null;
			}
			if(fightUI){
				if( fightUI.ShowQuestion != null ){
					fightUI.ShowQuestion();
				}
			}
			yield return new WaitForSeconds(1.2f);
			if(fightUI){
				if( fightUI.ShowQuestion2 != null ){
					fightUI.ShowQuestion2();
				}
			}
			yield return new WaitForSeconds(0.2f);

			// 主線劇情使用 Time.deltaTime
			// Time.realtimeSinceStartup 計時時間僅供Mini遊戲使用
			// 出題時間
			float maxTimer = darenStage.StageData.FightSeconds;
			float elapsedTime = 0;
			// realtimeSinceStartup keeps counting regardless of Time.timeScale; elapsed time is
			// summed frame by frame so that waits can be cut out by resetting lastTime.
			float lastTime = Time.realtimeSinceStartup;
			UseItemID = 0;
			IsTimeout = false;
			// 回答
			while (true) {
				float currentTime = Time.realtimeSinceStartup;
				elapsedTime += (currentTime - lastTime);
				// E.g. FightSeconds 10 with 3.5 s elapsed gives 6.5; after the timeout this keeps
				// going below zero until the loop ends.
				CountdownTime = maxTimer - elapsedTime;
				lastTime = currentTime;
				if(fightUI){
					if( fightUI.UpdateTimer != null ){
						fightUI.UpdateTimer();
					}
				}

				// 倒數計時至0時
				if(!IsTimeout && elapsedTime >= maxTimer){
					IsTimeout = true;
					if(fightUI){
						if( fightUI.UpdateTimer != null ){
							fightUI.UpdateTimer();
						}
					}

					// 還未回答時
					if(IsUnanswer){
						CountdownTime = 0;
						if(fightUI){
							if( fightUI.ShowUnanswer != null ){
								fightUI.ShowUnanswer();
							}
						}
						IsUnanswer = false;
						Answer = 0;
						// 直接送封包：未作答0
						SendPlayerAnswer();
					}
				}

				// ObtainScore is added once per question, because the loop breaks right after.
				if(IsAnswered){
					TotalScore += ObtainScore;
					if(fightUI){
						if( fightUI.ShowAnswerResult != null ){
							fightUI.ShowAnswerResult();
						}
					}
					if(AnswerIsCorrect){
						AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
						stageParticle.ShowEffect(Stage.EffectType.PlayerAnswerRight);
						yield return new WaitForSeconds(2.0f);
					}else{
						AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
						stageParticle.ShowEffect(Stage.EffectType.PlayerAnswerError);
						yield return new WaitForSeconds(2.5f);
					}
					stageParticle.HideEffect(Stage.EffectType.PlayerAnswerRight);
					stageParticle.HideEffect(Stage.EffectType.PlayerAnswerError);
					break;
				}

				// Item use is triggered by setting UseItemID from outside; the ID is cleared
				// before waiting, so a request made during the wait is dropped by the reset below.
				if(UseItemID > 0){
					_isResponsedUseResult = false;
					RequestUseItem();
					UseItemID = 0;
					while(!_isResponsedUseResult){
						yield return null;
					}
					// UseResultID 0 means the item took effect; UseResult reports the other codes.
					if(UseResultID == 0){
						if(fightUI){
							if( fightUI.ShowUseItem != null ){
								fightUI.ShowUseItem();
							}
						}
						PlayUseItemSound();
					}
					UseItemID = 0;
					// Resetting lastTime keeps the time spent waiting for the item response out of
					// elapsedTime.
					lastTime = Time.realtimeSinceStartup;
				}

				yield return null;
			}

			yield return new WaitForSeconds(0.5f);
			stageParticle.HideEffect(Stage.EffectType.PlayerAnswer);
			stageParticle.HideEffect(Stage.EffectType.EnemyAnswerError);

			if(fightUI){
				if( fightUI.ShowAnswer != null ){
					fightUI.ShowAnswer();
				}
			}
			yield return new WaitForSeconds(1.0f);
			_isStartQuestion = false;
			// 是否為最後一題 or 答對時，進入下一題
			if(AnswerIsCorrect || QuestionNumber == darenStage.StageData.FightRounds){
				RequestQuestion();
			}else{
				// 接關次數已達5次
				if(ContinueNum >= MAX_CONTINUE_NUM){
					IsContinue = false;
				}else{
					// 是否接關
					_isEndDialog = false;
					ShowContinueDialog();
					while(!_isEndDialog){
						yield return null;
					}
				}
				// Sent after either branch, so the continue request always goes out with
				// IsContinue already decided.
				PlayerControl.CurrentControl.Send_DarenFight_Continue();
			}
		}
	}

	/// <summary>
	/// Same flow as FightProcess, but the cap is three continues and there is no dialog. A wrong
	/// answer also calls ShowContinueNum, and the continue is decided from ContinueNum alone.
	/// </summary>
	public IEnumerator FightProcess_Traffic()
	{
		TotalScore = 0;

		TrafficFightUI fightUI = this.FightUI as TrafficFightUI;
		if(fightUI){
			if( fightUI.InitScene != null ){
				fightUI.InitScene();
			}
		}
		yield return new WaitForSeconds(0.3f);

		Stage stageParticle = CommonObject<Stage>.Object;
		DarenStage darenStage = CommonObject<DarenStage>.Object;
		ContinueNum = 0;
		while (true) {
			IsUnanswer = true;
			IsAnswered = false;
			while (!_isStartQuestion) {
				yield return null;
			}
			if(fightUI){
				if( fightUI.ShowQuestion != null ){
					fightUI.ShowQuestion();
				}
			}
			yield return new WaitForSeconds(1.2f);
			if(fightUI){
				if( fightUI.ShowQuestion2 != null ){
					fightUI.ShowQuestion2();
				}
			}
			yield return new WaitForSeconds(0.2f);

		
			// 出題時間
			float maxTimer = darenStage.StageData.FightSeconds;
			float elapsedTime = 0;
			float lastTime = Time.realtimeSinceStartup;
			UseItemID = 0;
			IsTimeout = false;
			// 回答
			while (true) {
				float currentTime = Time.realtimeSinceStartup;
				elapsedTime += (currentTime - lastTime);
				CountdownTime = maxTimer - elapsedTime;
				lastTime = currentTime;
				if(fightUI){
					if( fightUI.UpdateTimer != null ){
						fightUI.UpdateTimer();
					}
				}
				
				// 倒數計時至0時
				if(!IsTimeout && elapsedTime >= maxTimer){
					IsTimeout = true;
					if(fightUI){
						if( fightUI.UpdateTimer != null ){
							fightUI.UpdateTimer();
						}
					}
					
					// 還未回答時
					if(IsUnanswer){
						CountdownTime = 0;
						if(fightUI){
							if( fightUI.ShowUnanswer != null ){
								fightUI.ShowUnanswer();
							}
						}
						IsUnanswer = false;
						Answer = 0;
						// 直接送封包：未作答0
						SendPlayerAnswer();
					}
				}
				
				if(IsAnswered){
					TotalScore += ObtainScore;
					if(fightUI){
						if( fightUI.ShowAnswerResult != null ){
							fightUI.ShowAnswerResult();
						}
					}
					if(AnswerIsCorrect){
						AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
						stageParticle.ShowEffect(Stage.EffectType.PlayerAnswerRight);
						yield return new WaitForSeconds(2.0f);
					}else{
						if(fightUI){
							if( fightUI.ShowContinueNum != null ){
								fightUI.ShowContinueNum();
							}
						}
						AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
						stageParticle.ShowEffect(Stage.EffectType.PlayerAnswerError);
						yield return new WaitForSeconds(2.5f);
					}
					stageParticle.HideEffect(Stage.EffectType.PlayerAnswerRight);
					stageParticle.HideEffect(Stage.EffectType.PlayerAnswerError);
					break;
				}
				
				if(UseItemID > 0){
					_isResponsedUseResult = false;
					RequestUseItem();
					UseItemID = 0;
					while(!_isResponsedUseResult){
						yield return null;
					}
					if(UseResultID == 0){
						if(fightUI){
							if( fightUI.ShowUseItem != null ){
								fightUI.ShowUseItem();
							}
						}
						PlayUseItemSound();
					}
					UseItemID = 0;
					lastTime = Time.realtimeSinceStartup;
				}
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.5f);
			stageParticle.HideEffect(Stage.EffectType.PlayerAnswer);
			stageParticle.HideEffect(Stage.EffectType.EnemyAnswerError);
			
			if(fightUI){
				if( fightUI.ShowAnswer != null ){
					fightUI.ShowAnswer();
				}
			}
			yield return new WaitForSeconds(1.0f);
			_isStartQuestion = false;
			// 是否為最後一題 or 答對時，進入下一題
			if(AnswerIsCorrect || QuestionNumber == darenStage.StageData.FightRounds){
				RequestQuestion();
			}else{
				// 接關次數已達3次
				if(ContinueNum >= TRAFFIC_MAX_CONTINUE_NUM){
					IsContinue = false;
				}else{
					IsContinue = true;
				}
				PlayerControl.CurrentControl.Send_DarenFight_Continue();
			}
		}
	}

	/// <summary>
	/// The callback passed to Show fills the dialog. E.g. FightRounds 10 on question 7 gives 3
	/// questions left, and ContinueNum 2 gives 5 - 2 = 3 continues left.
	/// </summary>
	private void ShowContinueDialog()
	{
		System.Action callback = () => {
			DarenStage darenStage = CommonObject<DarenStage>.Object;
			int restNum = darenStage.StageData.FightRounds - QuestionNumber;

			TipWindowUI ui = UIStation.Class<TipWindowUI>();
			ui.m_script.OnContinueResult = OnContinueResult;
			ui.UpdateContinueInfo ((byte)restNum, (byte)(MAX_CONTINUE_NUM - ContinueNum));
			ui.SetTipFrame (eTipFrame.ContinueGame);
		};
		UIStation.Class<TipWindowUI> ().Show (callback);
	}

	/// <summary>
	/// Setting _isEndDialog releases the dialog wait in FightProcess.
	/// </summary>
	private void OnContinueResult(bool isContinue)
	{
		IsContinue = isContinue;
		_isEndDialog = true;
	}

	public void SendPlayerAnswer()
	{
		PlayerControl.CurrentControl.Send_DarenFight_Answer();
	}

	public void RequestQuestion()
	{
		PlayerControl.CurrentControl.Send_DarenFight_NextQuestion();
	}

	/// <summary>
	/// If no FightUI is set yet, DarenStage.ShowFight is called before the flag releases the
	/// coroutine.
	/// </summary>
	public void StartQuestion()
	{
		if(!this.FightUI){
			CommonObject<DarenStage>.Object.ShowFight();
		}
		_isStartQuestion = true;
	}

	public void AnswerResult()
	{
		IsAnswered = true;
	}

	/// <summary>
	/// Copies the result fields into _resultData. Traffic stages show TrafficClearUI; other stage
	/// kinds show the title and event result screens, with the data passed through the Show
	/// callback.
	/// </summary>
	public void ShowResult()
	{
		AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
		CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
		_resultData.m_ResultType = ResultIsSuccess;
		_resultData.m_StageID = ResultStageID;
		_resultData.m_CurrectNum = CorrectNum;
		_resultData.m_DiamondNum = 0;
		_resultData.m_CoinNum = ObtainCoin;
		_resultData.m_EXPNum = ObtainExp;
		_resultData.Score = ObtainScore;
		R_Stage stageData = TableData.GetData<R_Stage>(ResultStageID);
		StageKind stageKind = (StageKind)stageData.Kind;
		switch(stageKind){
		case StageKind.Traffic:
			UIStation.Class<TrafficClearUI>().Show();
			break;
		default:
			System.Action callback = () => {
				UIStation.Class<EventResultUI>().SetLiveResultInfo(_resultData);
			};
			UIStation.Class<MainTitleUI>().Show();
			UIStation.Class<EventResultUI>().Show (callback);
			break;
		}
	}

	/// <summary>
	/// Handles the continue response: 0 requests the next question. Codes 1 (not enough diamonds),
	/// 2 (five continues used), 3 (last question) and any other code show a message and send a
	/// continue with IsContinue false.
	/// </summary>
	public void ContinueResult()
	{
		UIStation.Class<TipWindowUI>().Hide();
		switch(ResultID){
		case 0:
			RequestQuestion();
			break;
		case 1:
			UIStation.Class<MessageUI>().MessageShow("鑽石不足", eMessageUIType.Move);
			IsContinue = false;
			PlayerControl.CurrentControl.Send_DarenFight_Continue();
			break;
		case 2:
			UIStation.Class<MessageUI>().MessageShow("接關次數已達5次", eMessageUIType.Move);
			IsContinue = false;
			PlayerControl.CurrentControl.Send_DarenFight_Continue();
			break;
		case 3:
			UIStation.Class<MessageUI>().MessageShow("最後一題無法接關", eMessageUIType.Move);
			IsContinue = false;
			PlayerControl.CurrentControl.Send_DarenFight_Continue();
			break;
		default:
			UIStation.Class<MessageUI>().MessageShow("接關結果發生錯誤：" + ResultID, eMessageUIType.Move);
			IsContinue = false;
			PlayerControl.CurrentControl.Send_DarenFight_Continue();
			break;
		}
	}

	public void RequestUseItem()
	{
		PlayerControl.CurrentControl.Send_DarenFight_UseItem();
	}

	/// <summary>
	/// The flag is set first so the waiting answer loop resumes even on failure. Codes 1 to 3 mean
	/// the use limit was reached, an item was already used on this question, or there are no items
	/// and no diamonds.
	/// </summary>
	public void UseResult()
	{
		_isResponsedUseResult = true;
		switch(UseResultID){
		case 0:
			break;
		case 1:
			UIStation.Class<MessageUI>().MessageShow("使用次數已達上限", eMessageUIType.Move);
			break;
		case 2:
			UIStation.Class<MessageUI>().MessageShow("本題已使用過道具囉", eMessageUIType.Move);
			break;
		case 3:
			UIStation.Class<MessageUI>().MessageShow("道具已用完且沒鑽石", eMessageUIType.Move);
			break;
		default:
			UIStation.Class<MessageUI>().MessageShow("使用道具失敗：" + UseResultID, eMessageUIType.Move);
			break;
		}
	}

	/// <summary>
	/// Plays a sound for item IDs 1 to 3; any other value, including 0, plays nothing.
	/// </summary>
	private void PlayUseItemSound()
	{
		switch (UseItemID) {
		case 1:
			AudioClipManager.Instance.PlayAudio(eSoundItem.SE_delete);
			break;
		case 2:
			AudioClipManager.Instance.PlayAudio(eSoundItem.SE_choose);
			break;
		case 3:
			AudioClipManager.Instance.PlayAudio(eSoundItem.SE_locking);
			break;
		}
	}
}
