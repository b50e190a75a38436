/*
 * Holds one fight's question, answer and score data exchanged with the server, and moves the fight
 * UI through its phases. EnterFight shows FightUI, and EnterAnswer waits 0.3 seconds before
 * SureChallenge resets the tallies and lets FightGuide decide when to send the challenge.
 * AnswerResult updates streaks per question, and EnterResult and CloseResult switch to and dismiss
 * the result screen. The OnStartQuestion and OnAnswerResult callbacks fire only after EnterFight
 * has set the FightUI reference.
 */
using UnityEngine;
using System.Collections;

public class Fight {
	#region @ Common Data
	public byte QuestionClass;

	// Description: Global Serial Number
	public byte QuestionNumber;

	//敵人花費的回答秒數
	public float EnemySpendSecond;

	//敵人得到的分數
	public ushort EnemyObtainScore;

	public ushort EnemyProvokeID;

	//敵人是否是斷線被AI取代的
	public bool EnemyIsOfflined;

	//廠商編號
	public byte CompanyID;
	#endregion

	#region @ Client => Logic Data
	//玩家的回答
	public byte PlayerAnswer;

	//玩家是否回答正確
	public bool PlayerIsCorrect;
	#endregion

	#region @ Logic => Client Data
	// Description: Is Correct Answer.
	public byte CorrectAnswer;

	//玩家得到的分數
	public ushort PlayerObtainScore;

	//敵人的回答
	public byte EnemyAnswer;

	public byte CorrectHits;

	//玩家得到的遊戲幣
	public long PlayerObtainGold;

	//玩家得到的經驗值
	public uint PlayerObtainExp;

	//玩家是否攻破城堡
	public bool PlayerIsCrash;

	//敵人是否重新挑戰
	public bool EnemyIsPlayAgain;

	//敵人等待秒數
	public float EnemyWaitSecond;

	//敵人被挑戰的時間
	public float EnemyProvokeTime;

	//敵人是否攻破城堡
	public bool EnemyIsCrash;

	public byte PlayerCorrectHits;

	public byte PlayerCorrectMaxHits;
	
	//玩家的總得分
	public uint PlayerTotalScore;
	
	public byte EnemyCorrectHits;

	public byte EnemyCorrectMaxHits;

	//敵人的總得分
	public uint EnemyTotalScore;
	#endregion

	#region @ UI
	private FightUI _FightUI;
	private FightResultUI _FightResultUI;
	#endregion
	
	public bool IsUnanswer = false;
	public bool CanAnswer = false;
	public string[] Question = new string[4];

	public Fight() {

	}

	public void EnterFight() {
		AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_BATTLE);
		CommonObject<BackGround>.Object.PicType = BackGroundType.SelectStage;
		_FightUI = UIStation.Class<FightUI>();
		_FightUI.Show();
	}

	public IEnumerator EnterAnswer() {
		yield return new WaitForSeconds(0.3f);

		this.SureChallenge();
	}



	public System.Action OnStartQuestion { get; set; }
	public void StartQuestion() {
		CommonObject<Stage>.Object.IsSpendDiamond = false;
		if (_FightUI && OnStartQuestion != null) {
			OnStartQuestion();
		}
	}



	public System.Action OnAnswerResult { get; set; }
	/// <summary>
	/// Each hit count grows on a correct answer and drops to 0 on a wrong one, and the max keeps
	/// the best streak. Correct, correct, wrong, correct gives hits of 1, 2, 0, 1 and a max of 2.
	/// </summary>
	public void AnswerResult() {
		if (PlayerIsCorrect) {
			PlayerCorrectHits++;
		}
		else {
			PlayerCorrectHits = 0;
		}
		if (EnemyAnswer == CorrectAnswer) {
			EnemyCorrectHits++;
		}
		else {
			EnemyCorrectHits = 0;
		}
		PlayerCorrectMaxHits = System.Math.Max(PlayerCorrectHits, PlayerCorrectMaxHits);
		EnemyCorrectMaxHits = System.Math.Max(EnemyCorrectHits, EnemyCorrectMaxHits);
		if (_FightUI && OnAnswerResult != null) {
			OnAnswerResult();
		}
	}

	public void CloseFight() {
		if (_FightUI) {
			_FightUI.Hide();
		}

		CommonObject<Provoke>.Object.Close();
		CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
	}

	/// <summary>
	/// Returns true when either UI reference has been set, hiding whichever exists.
	/// </summary>
	public bool EndGuide() {
		bool result = false;
		if (_FightUI) {
			result = true;
			_FightUI.Hide();
		}
		if (_FightResultUI) {
			result = true;
			_FightResultUI.Hide();
		}
		return result;
	}

	public void EnterResult() {
		if (_FightUI) {
			_FightUI.Hide();
		}
		AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
		CommonObject<BackGround>.Object.PicType = BackGroundType.Default;
		_FightResultUI = UIStation.Class<FightResultUI>();
		_FightResultUI.Show();
	}

	public void CloseResult() {
		if (_FightResultUI) {
			_FightResultUI.Hide();
		}
		CommonObject<Provoke>.Object.Close();
		CommonObject<OrderedInvoke>.Object.Remove();
	}
	public void SureChallenge()
	{
		PlayerTotalScore		= 0;
		PlayerCorrectHits		= 0;
		PlayerCorrectMaxHits	= 0;
		
		EnemyTotalScore			= 0;
		EnemyCorrectHits		= 0;
		EnemyCorrectMaxHits		= 0;
		// FightGuide receives SendSureChallenge as the callback to run, so the tallies are cleared
		// before any challenge is sent.
		CommonObject<FightGuide>.Object.DoGuideOrContinue(SendSureChallenge);
	}
	/// <summary>
	/// Each send method does nothing while the network is disconnected, without retrying or
	/// reporting.
	/// </summary>
	public void SendSureChallenge() {
		if (PlayerControl.CurrentControl.Network.IsConnected) {
			PlayerControl.CurrentControl.Send_FenvoTec_Fight_SureChallenge();
		}
	}
	public void SendPlayerAnswer() {
		if (PlayerControl.CurrentControl.Network.IsConnected) {
			PlayerControl.CurrentControl.Send_FenvoTec_Fight_Answer();
		}
	}

	public void SendNextQuestion() {
		if (PlayerControl.CurrentControl.Network.IsConnected) {
			PlayerControl.CurrentControl.Send_FenvoTec_Fight_NextQuestion();
		}
	}

	/// <summary>
	/// Coroutine helper that runs action after the delay when one is given.
	/// </summary>
	public IEnumerator WaitForSeconds(float seconds, System.Action action) {
		yield return new WaitForSeconds(seconds);
		if (action != null) {
			action();
		}
	}

	/// <summary>
	/// Values under a million in magnitude print as they are, and larger ones are shown in
	/// thousands with a K. So 2,500,000 becomes "2500K" and 999,999 stays "999999".
	/// </summary>
	public static string CoinToFormat(long coin) {
		if ((coin / 1000000) == 0) {
			return coin.ToString();
		}
		return coin / 1000 + "K";
	}
}
