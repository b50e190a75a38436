/*
 * Runs a scripted tutorial battle against a simulated opponent, one step per call. Callers pass
 * their continuation to DoGuideOrContinue. Once the guide is done it runs at once; otherwise it is
 * stored and the action for the current _FightStepID is run from _FightStepActions. Each step
 * action moves _FightStepID forward before doing its work, so the next call lands on the following
 * step, and the stored continuation is released later through Callback. The steps build fixed
 * stage data, set up each question with a randomized enemy answer, score the player, loop for
 * FightRounds questions and finally fill in the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FightGuide
{
    #region define

    /// <summary>
    /// Base points for a correct answer; CalcScore scales this constant by answer speed and doubles
    /// it on the final question.
    /// </summary>
    private const ushort StageBaseScore = 200;
    /// <summary>
    /// Percent figure compared with a roll of Random.Range(0, 101) to decide whether the simulated
    /// enemy answers correctly.
    /// </summary>
    private const byte StageErrorRate = 33;
    /// <summary>
    /// Used both as the stage entry fee and as the experience for a win, so result gold scales from
    /// it: a win with two correct hits gives 20 * 2 + 20 * 25 / 100 = 45.
    /// </summary>
    private const uint StageExp = 20;

    /// <summary>
    /// The step order matches the index order of _FightStepActions; Result has no action there, so
    /// dispatching at Result does nothing.
    /// </summary>
    public enum FightSetpID : byte
    {
        EnterFight = 0,
        StartQuestion,
        StartAnswer,
        AnswerResult,
        NextQuestion,
        Result,
    }

    /// <summary>
    /// Only the first entry is read: the enemy's base answer time is 65% of FightSeconds, which is
    /// 6.5 s with the 10 s set in InitGuide, before jitter.
    /// </summary>
    byte[] StageAnswerSpeed = { 65, 35, 0, 0, 0 };
    byte[] AnswerSpeed = { 10, 30, 45, 15, 0 };

    #endregion

    #region classdefine

    private R_Stage _stageData;
    private Stage _stage;
    private Fight _fight;

    /// <summary>
    /// The 1-based number of the current question; it is incremented at the start of each question
    /// setup and compared with FightRounds to end the loop.
    /// </summary>
    private byte _QuestionNumber = 0;
    /// <summary>
    /// Filled lazily on the first dispatch; the byte value of _FightStepID is used directly as the
    /// index.
    /// </summary>
    private List<Action> _FightStepActions = new List<Action>();
    private FightSetpID _FightStepID = FightSetpID.EnterFight;
    private bool _isDoneGuide = false;

    #endregion

    #region executor

    /// <summary>
    /// Pending continuation held while the guide runs: either a plain action, or a coroutine plus
    /// the script that starts it. Callback runs whichever is set and clears all three.
    /// </summary>
    private MonoBehaviour _executeScript;
    private Action _executeAction;
    private IEnumerator _executeProcess;

    #endregion

    private float _enemySpendSecond;
    private UInt16 _enemyObtainScore;
    /// <summary>
    /// Indexed by _QuestionNumber, which starts at 1, so with four rounds questions 1 to 4 read 12
    /// to 15 and slot 0 is not reached.
    /// </summary>
    private byte[] _enemyProvokeID = { 0, 12, 13, 14, 15 };
    private byte _enemyAnswer;
    /// <summary>
    /// The initial value is replaced in S_9_2 before each question uses it.
    /// </summary>
    private bool _enemyIsCorrect = UnityEngine.Random.Range(0, 101) > StageErrorRate;

    /// <summary>
    /// Holds the realtime timestamp when a question starts; S_9_3 then turns it into elapsed
    /// seconds.
    /// </summary>
    private float _playerSpendSeconds;

    /// <summary>
    /// Score is 200 * (2 on the final question, else 1) * speed rate, rounded to the nearest
    /// integer; for example, a rate of 0.35 gives 70, or 140 on the final question.
    /// </summary>
    private UInt16 CalcScore(UInt16 baseScore, bool isFinialQuestion, float answerSpeedRate)
    {
        var finalRoundRate = isFinialQuestion ? /* 最終回 */1 : /* 非最終回 */0;
        var calcScore = (StageBaseScore * (1 + finalRoundRate) * answerSpeedRate);
        return (UInt16)Mathf.RoundToInt(calcScore);
    }

    /// <summary>
    /// Falls off linearly from 1 at zero seconds to 0 at FightSeconds and is clamped at 0: with 10
    /// s, answering in 3 s gives 0.7 and answering in 12 s gives 0.
    /// </summary>
    private float CalcAnswerSpeedRate(float speedTime)
    {
        return Mathf.Max(0, 1 - (speedTime / _stageData.FightSeconds));
    }

    /// <summary>
    /// Bonus percent of the entry fee by correct-hit count: nothing below 2, then 25, 50 and 75 for
    /// 2, 3 and 4 hits.
    /// </summary>
    private byte CalcCorrectHitCoinRate(byte correctHits)
    {
        if (correctHits < 2)
        {
            return 0;
        }

        if (correctHits == 2)
        {
            return 25;
        }
        if (correctHits == 3)
        {
            return 50;
        }
        if (correctHits == 4)
        {
            return 75;
        }
        return 1;
    }

    /// <summary>
    /// Set by CheckGuide from the player's sign and by EndGuide; while it is false, continuations
    /// are held by the step machine.
    /// </summary>
    public bool IsDoneGuide { get { return _isDoneGuide; } }

    #region Method-TestCode

    private void EnterFight()
    {
        // Stage and Fight must be fetched before InitGuide, which writes the tutorial data into
        // _stage.
        _stage = CommonObject<Stage>.Object;
        _fight = CommonObject<Fight>.Object;

        InitGuide();
        StartGuide();

        // InitGuide resets the step to EnterFight, so this must come after it, or the next
        // dispatch would rerun EnterFight.
        NextStep(FightSetpID.StartQuestion);
    }

    #endregion

    #region Method

    private void NextStep(FightSetpID guideStepID)
    {
        _FightStepID = guideStepID;
    }

    /// <summary>
    /// Fills a fixed four-round, ten-second stage with a boss and sets it on the shared Stage;
    /// CheckSign 11 is the same sign that CheckGuide tests.
    /// </summary>
    private void InitGuide()
    {

        _stageData = new R_Stage();

        _stageData.ID = 0;
        _stageData.Name = string.Empty;
        _stageData.ExistBoss = true;
        _stageData.BossName = "啟蒙導師";
        _stageData.EntryFee = StageExp;
        _stageData.FightSeconds = 10;
        _stageData.FightRounds = 4;
        _stageData.OpenLv = 0;
        _stageData.CheckSign = 11;
        _stageData.CheckNum = 0;
        _stageData.Kind = 0;
        _stageData.BossIcon = "boss_01";

        _stage.StageData = _stageData;
        _stage.Result = 0;
        _stage.EnemyFBID = string.Empty;
        _stage.EnemyFBName = string.Empty;
        _stage.EnemyTitleID = 0;
        _stage.MaxTotalScore = 1000;
        _stage.EnemyLevelPicID = 0;

        _QuestionNumber = 0;
        _FightStepID = FightSetpID.EnterFight;
    }

    private void StartGuide()
    {
        _fight.EnterFight();
    }

    /// <summary>
    /// When the guide is done the action runs immediately. Otherwise it replaces any pending
    /// continuation and the current step runs; that step either releases the continuation through
    /// Callback or leaves it pending.
    /// </summary>
    public void DoGuideOrContinue(Action action)
    {
        if (_isDoneGuide)
        {
            action();
        }
        else
        {
            _executeScript = null;
            _executeAction = action;
            _executeProcess = null;
            DoGuideOrContinue();
        }
    }

    /// <summary>
    /// Coroutine variant with the same flow: the coroutine is started on script either now or when
    /// Callback is reached.
    /// </summary>
    public void DoGuideOrContinue(IEnumerator process, MonoBehaviour script)
    {
        if (_isDoneGuide)
        {
            script.StartCoroutine(process);
        }
        else
        {
            _executeScript = script;
            _executeAction = null;
            _executeProcess = process;
            DoGuideOrContinue();
        }
    }

    /// <summary>
    /// Decides whether the tutorial is skipped and resets the step, so a rerun starts from
    /// EnterFight.
    /// </summary>
    public void CheckGuide()
    {
        _isDoneGuide = PlayerControl.CurrentControl.PlayerData.StaticSign.HasSign(/*妖怪出现*/11);
        // 复原第9章新手引導
        _FightStepID = FightSetpID.EnterFight;
    }

    private void DoGuideOrContinue()
    {
        if (_isDoneGuide)
        {
            return;
        }

        // The list is filled only once, so repeated dispatches reuse the same five delegates.
        if (_FightStepActions.Count == 0)
        {
            //添加Action
            _FightStepActions.Add(EnterFight);
            _FightStepActions.Add(StartQuestion);
            _FightStepActions.Add(StartAnswer);
            _FightStepActions.Add(AnswerResult);
            _FightStepActions.Add(NextQuestion);
        }

        // Step IDs past the end of the list, which includes Result, are ignored.
        if ((byte)_FightStepID < _FightStepActions.Count)
        {
            _FightStepActions[(byte)_FightStepID]();
        }
    }

    private void ExitResult()
    {
        _fight.CloseResult();
        _stage.EnterChallenge();
    }

    #endregion

    #region 教學方法

    /// <summary>
    /// The action takes priority over the coroutine, and the Unity object test on _executeScript
    /// skips a destroyed script. Clearing afterwards makes a second call do nothing.
    /// </summary>
    public void Callback()
    {
        if (_executeAction != null)
        {
            _executeAction();
        }
        else if (_executeScript && _executeProcess != null)
        {
            _executeScript.StartCoroutine(_executeProcess);
        }

        _executeScript = null;
        _executeAction = null;
        _executeProcess = null;
    }

    private void StartQuestion()
    {
        NextStep(FightSetpID.StartAnswer);
        S_9_2();
    }

    private void StartAnswer()
    {
        NextStep(FightSetpID.AnswerResult);

        // On the first question the battle mask is started instead of continuing, so the held
        // continuation waits for a later Callback; other questions continue at once.
        if (_QuestionNumber == 1)
        {
            UIStation.Class<MaskUI>().StartMask(UI_Mask.eMaskType.Battle);
        }
        else
        {
            Callback();
        }
    }

    private void AnswerResult()
    {
        NextStep(FightSetpID.NextQuestion);
        S_9_3();
    }

    /// <summary>
    /// With FightRounds 4, questions 1 to 3 loop back into StartQuestion, which sets the step to
    /// StartAnswer and prepares the next question; after question 4 the result is built.
    /// </summary>
    private void NextQuestion()
    {
        if (_QuestionNumber == _stageData.FightRounds)
        {
            NextStep(FightSetpID.Result);
            S_9_4();
            UIStation.Class<MaskUI>().ContinueMask();
        }
        else
        {
            StartQuestion();
        }
    }

    private void S_9_2()
    {
        // Incremented before the lookup, so a missing table row still counts as a question; the
        // step has also already been moved to StartAnswer.
        _QuestionNumber += 1;
        var data = TableData.GetData<R_FightGuideQA>(_QuestionNumber);
        if (data == null) return;

        #region 題庫及答案交換

        String temp;

        // Each of the three swaps happens when the roll lands on 5 to 10, which is 6 of the 11
        // values, and the answer index follows its text; for example, answer 1 becomes 2 after A
        // and B are swapped.
        if (UnityEngine.Random.Range(0, 11) >= 5)
        {
            temp = data.A;
            data.A = data.B;
            data.B = temp;
            if (data.Answer == 1)
            {
                data.Answer = 2;
            }
            else if (data.Answer == 2)
            {
                data.Answer = 1;
            }
        }

        if (UnityEngine.Random.Range(0, 11) >= 5)
        {
            temp = data.B;
            data.B = data.C;
            data.C = temp;
            if (data.Answer == 2)
            {
                data.Answer = 3;
            }
            else if (data.Answer == 3)
            {
                data.Answer = 2;
            }
        }

        if (UnityEngine.Random.Range(0, 11) >= 5)
        {
            temp = data.C;
            data.C = data.A;
            data.A = temp;
            if (data.Answer == 3)
            {
                data.Answer = 1;
            }
            else if (data.Answer == 1)
            {
                data.Answer = 3;
            }
        }

        // Jitter of up to 1.5 s either way on the enemy's answer time.
        float temperr = UnityEngine.Random.Range(-1.5f, 1.5f);
        // Rolls of 0 to 32 out of 0 to 100 make the enemy correct; otherwise it picks one of the
        // two wrong choices at even odds.
        _enemyIsCorrect = UnityEngine.Random.Range(0, 101) < StageErrorRate;
        if (_enemyIsCorrect)
        {
            _enemyAnswer = data.Answer;
        }
        else
        {
            if (data.Answer == 1)
            {
                //不正確的answer=2 or answer=3
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    _enemyAnswer = 2;
                }
                else
                {
                    _enemyAnswer = 3;
                }
            }
            else if (data.Answer == 2)
            {
                //不正確的answer=1 or answer=3
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    _enemyAnswer = 1;
                }
                else
                {
                    _enemyAnswer = 3;
                }
            }
            else if (data.Answer == 3)
            {
                //不正確的answer=1 or answer=2
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    _enemyAnswer = 1;
                }
                else
                {
                    _enemyAnswer = 2;
                }
            }
        }

        #endregion

        // 10 * 65 / 100 = 6.5 s plus jitter gives 5 to 8 s, which is then clamped between 1 s and
        // FightSeconds; only a correct enemy gets a speed-based score.
        _enemySpendSecond = _stageData.FightSeconds * StageAnswerSpeed[0] / 100f + temperr;
        _enemySpendSecond = Mathf.Clamp(_enemySpendSecond, 1, _stageData.FightSeconds);
		if (_enemyIsCorrect)
		{
			_enemyObtainScore = CalcScore(StageBaseScore, _QuestionNumber == _stageData.FightRounds, CalcAnswerSpeedRate(_enemySpendSecond));
		} else {
			_enemyObtainScore = 0;
		}
        _fight.QuestionClass = data.Kind;
        _fight.QuestionNumber = _QuestionNumber;
        _fight.Question[0] = data.Q;
        _fight.Question[1] = data.A;
        _fight.Question[2] = data.B;
        _fight.Question[3] = data.C;
        _fight.EnemySpendSecond = _enemySpendSecond;
        _fight.EnemyObtainScore = _enemyObtainScore;
        _fight.EnemyProvokeID = _enemyProvokeID[_QuestionNumber];
        _fight.EnemyProvokeTime = 3;
        _fight.EnemyIsOfflined = false;
        _fight.CompanyID = 0;

        // Timestamp taken just before the question is shown; S_9_3 subtracts it from the later
        // realtime to get the player's time.
        _playerSpendSeconds = Time.realtimeSinceStartup;
        _fight.StartQuestion();
    }

    private void S_9_3()
    {
        // Converts the start timestamp into elapsed seconds, so S_9_3 has to follow exactly one
        // S_9_2.
        _playerSpendSeconds = Time.realtimeSinceStartup - _playerSpendSeconds;
		var data = TableData.GetData<R_FightGuideQA>(_QuestionNumber);
        if (data == null) return;

        UInt16 getScore = 0;

        bool isCorrect = _fight.PlayerAnswer == data.Answer;

        if (isCorrect)
        {
            getScore = CalcScore(StageBaseScore, _QuestionNumber == _stageData.FightRounds, CalcAnswerSpeedRate(_playerSpendSeconds));
        }
        _fight.PlayerIsCorrect = isCorrect;

        _fight.CorrectAnswer = data.Answer;
        _fight.PlayerObtainScore = getScore;
        _fight.EnemyAnswer = _enemyAnswer;

        _fight.AnswerResult();
    }

    private void S_9_4()
    {
        Int64 getGold = 0;
        uint getExp = 0;
        // Gold by outcome: a win pays twice the fee plus the player's hit bonus, a loss costs the
        // same amount computed from the enemy's hits, and a tie returns the fee. For example, a
        // loss where the enemy had 3 hits costs 40 + 10 = 50.
        if (_fight.PlayerTotalScore > _fight.EnemyTotalScore)
        {
            getGold = _stageData.EntryFee * 2 + (_stageData.EntryFee * CalcCorrectHitCoinRate(_fight.PlayerCorrectHits) / 100);
            getExp = StageExp;
        }
        else if (_fight.PlayerTotalScore < _fight.EnemyTotalScore)
        {
            getGold = -(_stageData.EntryFee * 2 + (_stageData.EntryFee * CalcCorrectHitCoinRate(_fight.EnemyCorrectHits) / 100));
            getExp = 10;
        }
        else
        {
            getGold = _stageData.EntryFee;
            getExp = 10;
        }

        _fight.CorrectHits = 0;
        _fight.PlayerObtainGold = getGold;
        _fight.PlayerObtainExp = getExp;
        _fight.PlayerIsCrash = false;

        _fight.EnemyIsPlayAgain = false;
        _fight.EnemyWaitSecond = 60;
        _fight.EnemyProvokeID = 0;
        _fight.EnemyProvokeTime = 0;
        _fight.EnemyIsCrash = false;
        _fight.CloseFight();

        // Entering the result screen is queued on OrderedInvoke after CloseFight rather than
        // called directly.
        CommonObject<OrderedInvoke>.Object.Add(() => _fight.EnterResult());
    }

    #endregion

    /// <summary>
    /// Marks the guide done before asking Fight, so later DoGuideOrContinue calls run their
    /// continuation at once; the classroom opens only when Fight.EndGuide returns true.
    /// </summary>
    public void EndGuide()
    {
        _isDoneGuide = true;
        if (_fight.EndGuide())
        {
			CommonObject<SelectEntry>.Object.EnterClassroom();
		}
    }
}
