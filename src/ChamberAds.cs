/*
 * Runs the chamber's movie quiz. SetActiveUI shows or hides the ChamberAdsUI and resets the skip
 * and fight flags. MovieProcess waits for other code to set IsGotoFight, and when it is true it
 * switches to the fight view and starts FightProcess on the UI component. FightProcess builds a
 * shuffled question from the R_MovieQA row chosen by QuestionID. It then waits up to ten real-time
 * seconds for IsAnswered, which is set by the player's answer or by the timeout. After that it
 * sends the answer, plays the right or wrong effect and returns to the mission view. The public
 * fields Answer, IsUnanswer, IsAnswered, IsTimeout and CountdownTime are the state that the UI
 * components share with this flow.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 啟動密室問答運動問答類別
/// </summary>
public class ChamberAds
{
    /// <summary>
    /// 運動問答畫面
    /// </summary>
    ChamberAdsUI _UI;

    /// <summary>
    /// 剩餘時間
    /// </summary>
    public float CountdownTime;


    #region 參數
    /// <summary>
    /// 是否為啟動密室挑戰
    /// </summary>
    public bool IsChallenge;

    /// <summary>
    /// 正確答案
    /// </summary>
    public byte CorrectAnswer;

    /// <summary>
    /// 是否回答正確
    /// </summary>
    public bool AnswerIsCorrect;

    /// <summary>
    /// 答案
    /// </summary>
    public byte Answer;
    #endregion


    public enum ActiveView : int
    {
        /// <summary>
        /// 任務條件畫面
        /// </summary>
        MISSION,

        /// <summary>
        /// 決鬥畫面
        /// </summary>
        FIGHT
    }

    #region QuestionFunction

    /// <summary>
    /// 題目 index
    /// </summary>
    int _QuestionID;

    R_Movie _data;

    R_MovieQA _dataQA;

    /// <summary>題目文字集合類別</summary>
    public class QuestionOption
    {
        /// <summary>題目</summary>
        public string text;

        /// <summary>答案</summary>
        public int answer;

    }

    /// <summary>題目產生</summary>
    public string[] Question = new string[5];


    /// <summary>題目編號(需先啟動影片)</summary>
    public int QuestionID
    {
        get { return _QuestionID; }
        set
        {
            // Setting the ID clears both cached rows before the lookup, so a missing QA row leaves
            // Data and DataQA null. The movie row is fetched only when the QA row exists and its
            // MovieID is positive.
            _QuestionID = value; 
            _data = null;
            _dataQA = null;
            if (TableData.GetData(value, out _dataQA) && _dataQA.MovieID > 0)
            {
                TableData.GetData((int)_dataQA.MovieID, out _data);
            }
        }
    }

    /// <summary>影片資料</summary>
    public R_Movie Data
    {
        get { return _data; }
    }

    /// <summary>題目資料</summary>
    public R_MovieQA DataQA
    {
        get { return _dataQA; }
    }


    /// <summary>
    /// 抽取題目選項
    /// </summary>
    private void RandQuestionOption()
    {
        #region 亂數處理
        // There are four options, A to D. Each option stores the QA row's Answer only at its own
        // 1-based position, and 0 everywhere else. For example, Answer 3 marks option C, so the
        // correct option can still be found after shuffling.
        QuestionOption[] QuestionOptions = new QuestionOption[4];

        // 該題目是否存在
        if (_dataQA != null)
        {
            for (int i = 0; i < QuestionOptions.Length; i++)
            {
                QuestionOptions[i] = new QuestionOption();
                QuestionOptions[i].answer = (i + 1 == _dataQA.Answer ? _dataQA.Answer : 0);
            }
            QuestionOptions[0].text = _dataQA.A;
            QuestionOptions[1].text = _dataQA.B;
            QuestionOptions[2].text = _dataQA.C;
            QuestionOptions[3].text = _dataQA.D;


            // 隨機作業。
            Array.Sort(QuestionOptions, SortQuestionOption);
            Question[0] = _dataQA.Q; // 固定索引(0) 是 問題
            CorrectAnswer = 0; // 歸零重算

            // Question holds the stem at index 0 and the options at 1 to 4. CorrectAnswer becomes
            // the new 1-based slot of the marked option: if C lands at array index 1,
            // CorrectAnswer is 2.
            for (int i = 0; i < QuestionOptions.Length; i++)
            {
                // 1->4 才是選項，題目是 0 為 問題
                Question[i + 1] = QuestionOptions[i].text;
                if (QuestionOptions[i].answer == _dataQA.Answer) // 正確答案才檢查
                {
                    // 1->4 才是選項，題目是 0 為 問題
                    CorrectAnswer = (byte)(i + 1);
                }
            }
        }
        #endregion // 亂數處理

    }

    /// <summary>排序題目選項</summary>
    private int SortQuestionOption(ChamberAds.QuestionOption a, ChamberAds.QuestionOption b)
    {
        // The same reference compares equal. Any other pair gets a random result.
        if (a == b)
        {
            return 0;
        }

        // The integer Range excludes its maximum, so six of the eleven values (5 to 10) yield 1
        // and five yield -1.
        int iRandomToCompareToReturn = UnityEngine.Random.Range(0, 11); // 0~10 

        return iRandomToCompareToReturn >= 5 ? 1 : -1; // 大於等於5才是 1，小於5都回 -1
    }

    #endregion // Questions


    /// <summary>
    /// 設定啟動運動問答介面
    /// </summary>
    /// <param name="active">
    /// <c>true</c> if this instance is active UI.
    /// 啟動
    /// </param>
    public void SetActiveUI(bool active)
    {
        // Both flags are reset on every call, so a MovieProcess started after this waits until
        // IsGotoFight is set again.
        IsShowSkip = false;
        IsGotoFight = null;
        if (active)
        {
            if (!_UI)
            {
                // The UI is fetched from UIStation once and cached, and later openings reuse it.
                _UI = UIStation.Class<ChamberAdsUI>();
            }
            else
            {
                _UI.StopAllCoroutines(); // 防呆重新開啟運動問答介面終止前次的桶程式
            }

            // The mission view is chosen in the Show callback, once showing has completed.
            _UI.Show(() => { _UI.SetActiveView(ChamberAds.ActiveView.MISSION); });
        }
        else
        {
            if (_UI)
            {
                _UI.Hide(); // 關閉運動問答介面    
            }
        }
    }
   

    /// <summary>影片問答處理程序</summary>
    /// <returns>The process.</returns>
    public IEnumerator MovieProcess()
    {
        // This polls once per frame. A false value ends the routine without starting a fight.
        while (IsGotoFight == null) // 等待影片播放完畢發動進入戰鬥
        {
            yield return null;
        }
        if (IsGotoFight == true && _UI)
        {
            _UI.SetActiveView(ChamberAds.ActiveView.FIGHT);
            // FightProcess runs on the UI component, so StopAllCoroutines in SetActiveUI also
            // cancels an ongoing round.
            _UI.StartCoroutine(FightProcess());
        }
    }

    /// <summary>決鬥程序</summary>
    /// <returns>The process.</returns>
    public IEnumerator FightProcess()
    {
        // The sub-screens are captured once, and every later call on them checks for null, so the
        // timing and answer logic still run without a UI.
        UI_Chamber_Mission missionUI = null;
        UI_fights4 fightUI = null;
        if (_UI)
        {
            missionUI = _UI.MissionUI;
            fightUI = _UI.FightUI;
        }

        if (fightUI)
        {
            fightUI.InitScene();
        }
        yield return new WaitForSeconds(0.3f);


        // 小助手粒子表演
        Stage stageParticle = CommonObject<Stage>.Object;

        // The options are drawn after the scene is initialised and before ShowQuestion displays
        // them.
        RandQuestionOption();

        IsUnanswer = true;
        IsAnswered = false;
        if (fightUI)
        {
            fightUI.ShowQuestion();
        }

        yield return new WaitForSeconds(1.2f);

        if (fightUI)
        {
            fightUI.ShowQuestion2();
        }

        yield return new WaitForSeconds(0.2f);


        // Time.realtimeSinceStartup ignores Time.timeScale, so the countdown runs in real seconds.
        // Each frame adds the real time since the previous frame: 4.2 s elapsed gives a
        // CountdownTime of 5.8.
        float maxTimer = 10f; // 10s interval
        float elapsedTime = 0.0f;
        float lastTime = Time.realtimeSinceStartup;
        IsTimeout = false;
        while (true)
        {
            float currentTime = Time.realtimeSinceStartup;
            elapsedTime += currentTime - lastTime;
            CountdownTime = maxTimer - elapsedTime;
            lastTime = currentTime;
            if (fightUI)
            {
                fightUI.UpdateTimer();
            }
            // IsTimeout lets this branch run only once. If IsUnanswer is still true at that point,
            // Answer is forced to 0 and the round is closed as answered.
            if (!IsTimeout && elapsedTime >= maxTimer)
            {
                IsTimeout = true;
                if (fightUI)
                {
                    fightUI.UpdateTimer();
                }
                if (IsUnanswer)
                {
                    CountdownTime = 0;
                    if (fightUI)
                    {
                        fightUI.ShowUnanswer();
                    }
                    IsUnanswer = false;
                    Answer = 0;
                    IsAnswered = true; //答題超時跳離畫面
                }
            }
            if (IsAnswered)
            {
                // A timeout's Answer of 0 never equals a CorrectAnswer slot from 1 to 4, so a
                // timeout is scored as wrong.
                AnswerIsCorrect = Answer == CorrectAnswer;
                SendPlayerAnswer();

                // After sending, the round waits a random 0.5 to 2 seconds before it reveals the
                // result.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2));

                // 玩家顯示答案
                if (fightUI)
                {
                    fightUI.ShowAnswerResult();
                }
                if (AnswerIsCorrect)
                {
                    AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerOK);
                    stageParticle.ShowEffect(Stage.EffectType.ChamberAds_AnswerOK);
                    yield return new WaitForSeconds(2);
                }
                else
                {
                    AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerError);
                    stageParticle.ShowEffect(Stage.EffectType.ChamberAds_AnswerError);                    
                    yield return new WaitForSeconds(2.5f);
                }
                // Both effects are hidden whichever one was shown, and then the answer loop ends.
                stageParticle.HideEffect(Stage.EffectType.ChamberAds_AnswerOK);
                stageParticle.HideEffect(Stage.EffectType.ChamberAds_AnswerError);
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        stageParticle.HideEffect(Stage.EffectType.ChamberAds_Answer);

        if (fightUI)
        {
            fightUI.ShowAnswer();
        }

        yield return new WaitForSeconds(1);

        if (_UI)
        {
            _UI.SetActiveView(ChamberAds.ActiveView.MISSION);
        }

        // A correct answer opens the prize display on the mission view. A wrong one closes the
        // whole quiz through SetActiveUI(false), which also resets the flags.
        if (AnswerIsCorrect)
        {
            if (missionUI)
            {
                // 開啟道具表演
                missionUI.SetActivePrizeUI(true);
            }
        }
        else
        {
            // 回答錯誤直接關閉挑戰
            SetActiveUI(false);
        }


    }

    /// <summary>
    /// 自動包裝並傳送玩家回答
    /// </summary>
    public void SendPlayerAnswer()
    {
        // FightProcess calls this once per round, after AnswerIsCorrect has been set.
        PlayerControl.CurrentControl.Send_Chamber_MovieAds();
    }


    #region 🔹檢查參數

    public bool IsShowSkip;

    /// <summary>
    /// Null means still waiting, true starts the fight, and false ends MovieProcess without one.
    /// </summary>
    public bool? IsGotoFight;

    #endregion


    #region 決鬥參數
    /// <summary>答題倒數(10秒)</summary>
    public ushort MaxFightSecond;

    /// <summary>
    /// 玩家是否回答中
    /// </summary>
    public bool IsUnanswer;

    /// <summary>
    /// 玩家回答
    /// </summary>
    public bool IsAnswered;

    /// <summary>玩家回答逾時</summary>
    public bool IsTimeout;
    #endregion
}
