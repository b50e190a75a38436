/*
 * Runs the question rounds of a fight, with Fight's OnStartQuestion and OnAnswerResult callbacks
 * and Provoke's player callback hooked in Create. StartQuestion stops all coroutines on this
 * component and returns to the challenge screen if the enemy went offline. Otherwise it resets the
 * panels, waits for Fight.CanAnswer and hands AnswerProcess to FightGuide. AnswerProcess counts
 * down and reveals the enemy's answer at its recorded answer time. It then waits for
 * PlayerAnswerResult, started by AnswerResult, to set _isPlayerAnswered before showing answers and
 * asking Fight for the next question.
 */
using UnityEngine;
using System.Collections;
using FenvoTec;

public class UI_fight : UIControl
{
	GameObject _GoAnswer;
	
	UILabel _labTimer;
	
	UIFightHead _objPlayerHead;
	UIFightHead _objEnemyHead;
	UIFightQuestion _objQuestion;
	UIFightAnswer _objAnswer;
	UIFightAnswerBonus _objCorrectBonus;
	
	Stage _stage;
	Fight _fight;
	Provoke _provoke;
	FightGuide _fightGuide;
    GameObject[] _GoVersus = new GameObject[2];
    GameObject[] _GoRoots = new GameObject[3];

    /// <summary>
    /// Set only at the end of PlayerAnswerResult; AnswerProcess cannot finish a round until it is
    /// true.
    /// </summary>
    bool _isPlayerAnswered;
	
	protected override void Create()
	{
		_fightGuide = CommonObject<FightGuide>.Object;
		_stage = CommonObject<Stage>.Object;
		_fight = CommonObject<Fight>.Object;
		_fight.OnStartQuestion = delegate {
            this.StartQuestion();
		};
		_fight.OnAnswerResult = delegate {
            this.AnswerResult();
		};
		
		PrefabControl pc = GetComponent<PrefabControl>();
	
		Transform root = pc.CloneObject.transform;
        
        GetObject(root, "G01", out _GoRoots[1]);
        GetObject(root, "G02", out _GoRoots[2]);
		
        GetObject(root, "Player", out _GoVersus[0]);
        GetObject(root, "Enemy", out _GoVersus[1]);
		
        GetObject<UILabel>(root, "count", out _labTimer);
        GetObject(root, "ball", out _GoAnswer);
		
		_objQuestion = new UIFightQuestion(_GoRoots[1]);
		_objAnswer = new UIFightAnswer(_GoAnswer);
		_objCorrectBonus = new UIFightAnswerBonus(_GoRoots[2]);
		
		_objPlayerHead = new UIFightHead(_GoVersus[0]);
		_objEnemyHead = new UIFightHead(_GoVersus[1]);
		
		_provoke = CommonObject<Provoke>.Object;
		_provoke.OnPlayerProvoke = delegate {
            this.ProcessPlayerProvoke();
        };
	}
	
	public void FightInit()
	{
        _GoVersus[0].SetActive(true);
        _GoVersus[1].SetActive(true);

        _objQuestion.FightInit();
        _objAnswer.FightInit();
        _objCorrectBonus.FightInit();

        _objPlayerHead.FightInitPlayer();
        _objEnemyHead.FightInitEnemy();

        _labTimer.gameObject.SetActive(false);
	}
	
	public void StartQuestion()
	{
        // Ends any AnswerProcess or result coroutine left from the previous round before a new one
        // starts.
        this.StopAllCoroutines();

		_labTimer.gameObject.SetActive(false);

        if (_fight.EnemyIsOfflined)
        {
            UIStation.Class<MessageUI>().MessageShow("對手已離開");
            _fight.CloseFight();
            _stage.EnterChallenge();
            return;
        }

		StartCoroutine(StartQuestionProcess());
	}
	
	IEnumerator StartQuestionProcess() {
		
		_fight.IsUnanswer = true;
		_isPlayerAnswered = false;
		
		_GoVersus[0].SetActive(true);
		_GoVersus[1].SetActive(true);
		
		_objQuestion.StartQuestion();
		_objAnswer.StartQuestion();
		_objCorrectBonus.StartQuestion();

        while (!_fight.CanAnswer)
        {
            yield return null;
        }

        _labTimer.text = _stage.StageData.FightSeconds.ToString();
        _labTimer.gameObject.SetActive(true);

        _fightGuide.DoGuideOrContinue(AnswerProcess(), this);
	}
    IEnumerator AnswerProcess()
    {
        yield return new WaitForSeconds(0.2f);

		bool isEnemyAnswered = false;
        bool isTimeout = false;
        
        // The enemy's score is added at once but shown only when its answer time is reached in the
        // loop below.
        _fight.EnemyTotalScore += _fight.EnemyObtainScore;
        _objEnemyHead.UpdateProvoke(_fight.EnemyProvokeID);
        
        float maxTimer = _stage.StageData.FightSeconds;
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + maxTimer - 0;
		while (true) {
			float time = Time.realtimeSinceStartup;
			float elapsedTime = time - startTime;
			float countdownTime = endTime - time;
			// Shows whole seconds left, clamped to 0..FightSeconds; with FightSeconds 10 and 3.4 s
			// elapsed it shows 6.
			_labTimer.text = ((int)Mathf.Clamp((int)countdownTime, 0, maxTimer)).ToString();
			
			// Timeout fires once. If the player still has not answered, the answer panel is told
			// to record no answer, and the loop keeps waiting for _isPlayerAnswered.
			if (!isTimeout && elapsedTime >= maxTimer)
            {
				isTimeout = true;
				_labTimer.gameObject.SetActive(false);
                if (_fight.IsUnanswer) _objAnswer.DoPlayerUnanswer();
			}
			
			if (!isEnemyAnswered && elapsedTime >= (_fight.EnemySpendSecond))
            {
				isEnemyAnswered = true;
                _objEnemyHead.UpdateScore(_fight.EnemyTotalScore, _stage.MaxTotalScore);
				// A zero score for the enemy counts as a wrong answer and plays the error effect
				// over its portrait.
				if (_fight.EnemyObtainScore == 0)
				{
					_stage.ShowEffect(Stage.EffectType.EnemyAnswerError, _objEnemyHead.AnswerErrorEffectPos);
				}
			}
			
			if (_isPlayerAnswered && isEnemyAnswered) break;
			yield return null;
		}
		
		_objAnswer.ShowEnemyAnswer();
        yield return new WaitForSeconds(0.5f);
		
		_stage.HideEffect(Stage.EffectType.EnemyAnswerError);
		_labTimer.gameObject.SetActive(false);
		
        _objAnswer.ShowCorrectAnswer();
        yield return new WaitForSeconds(1f);
		
		// True when QuestionNumber + 1 reaches FightRounds; with 5 rounds, that is at
		// QuestionNumber 4.
		if (_fight.QuestionNumber + 1 == _stage.StageData.FightRounds)
		{
			float promptSeconds = 1.2f;
            StartCoroutine(_objCorrectBonus.PromptLastQuestionBonus(promptSeconds));
            // The 1.2 s prompt runs on its own coroutine while this waits 1.1 s, so the next
            // question is requested slightly before the prompt ends.
            yield return new WaitForSeconds(1.1f);
		}
		_fightGuide.DoGuideOrContinue(_fight.SendNextQuestion);
    }

	IEnumerator PlayerAnswerResult()
	{
        _fight.PlayerTotalScore += _fight.PlayerObtainScore;
        _objPlayerHead.UpdateScore(_fight.PlayerTotalScore, _stage.MaxTotalScore);
        
        _objAnswer.ShowPlayerAnswer();
        
        StartCoroutine(_objCorrectBonus.ProcessBonus(_fight.PlayerCorrectHits, _stage.GetEffectSeconds(Stage.EffectType.PlayerAnswerRight)));
        // Wrong answers hold the result effect for 2.5 s and right ones for 2 s, before both
        // effects are hidden and the round may end.
        if (_fight.PlayerIsCorrect)
		{
			AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
			_stage.ShowEffect(Stage.EffectType.PlayerAnswerRight);
            yield return new WaitForSeconds(2f);
		}
		else
		{
			AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
			_stage.ShowEffect(Stage.EffectType.PlayerAnswerError);
            yield return new WaitForSeconds(2.5f);
        }
		
		_stage.HideEffect(Stage.EffectType.PlayerAnswerRight);
		_stage.HideEffect(Stage.EffectType.PlayerAnswerError);

        _isPlayerAnswered = true;
    }
	
	public void AnswerResult()
	{
        StartCoroutine(PlayerAnswerResult());
    }

    private void ProcessPlayerProvoke()
    {
        // The head shows the chosen provoke; only an id above 0 is sent through PlayerControl.
        _objPlayerHead.UpdateProvoke(_provoke.PlayerProvokeID);
         // 送出挑釁 :
        if (_provoke.PlayerProvokeID > 0) PlayerControl.CurrentControl.Send_PlayerProvoke();
    }
}
