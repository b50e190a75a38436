/*
 * Builds the info screen for the stage held in DarenStage.StageData. It shows the winner's name
 * and picture, the highest score, the remaining challenge count and whether the stage is passed.
 * Its buttons hand off to DarenStage for challenging and closing, and to TrafficChart for the
 * chart. A speech bubble blinks a few times after opening.
 */
using UnityEngine;
using MathLib;
using FenvoTec;
using DataTable;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class UI_Daren_Traffic : UIControl
{
    private DarenStage _darenStage;
    private TrafficChart _trafficChart;

    private GameObject _GoCancel;
    private GameObject _GoPlayer;
    private GameObject _GoChallenge;
    private GameObject _GoNewCharts;
    private GameObject _GoRule;
    private GameObject _GoRewardInfo;
    private FenvoTec.UIDarenStageInfoHead _HeadObj;
    private UILabel _highestScore;
    private UILabel _remainNum;
    private GameObject _GoQualified;
    /// <summary>
    /// Index 0 is Button04, 1 the Badou object, 2 its C01 child, and 3 the C02 bubble that
    /// BadouTalk blinks.
    /// </summary>
    private GameObject[] _GoBadou = new GameObject[4];

    protected override void Create()
    {
        _darenStage = CommonObject<DarenStage>.Object;
        _trafficChart = CommonObject<TrafficChart>.Object;

        PrefabControl pCtrl = GetComponent<PrefabControl>();
        Transform tf = pCtrl.CloneObject.transform;

        GetObject(tf, "Btn_Cancel", out _GoCancel);
        GetObject(tf, "player", out _GoPlayer);
        GetObject<UILabel>(tf, "L01/L00", out _highestScore);
        GetObject(tf, "Prop01", out _GoChallenge);
        GetObject<UILabel>(tf, "Prop01/L01/L00", out _remainNum);
        GetObject(tf, "S01", out _GoQualified);
        GetObject(tf, "Button01", out _GoNewCharts);
        GetObject(tf, "Button02", out _GoRule);
        GetObject(tf, "Button03", out _GoRewardInfo);
        GetObject(tf, "Button04", out _GoBadou[0]);
        GetObject(tf, "Badou", out _GoBadou[1]);
        GetObject(tf, "Badou/C01", out _GoBadou[2]);
        GetObject(tf, "Badou/C01/C02", out _GoBadou[3]);

        // Badou is parented under Button04 and then moved to its origin, so it ends up at
        // Button04's position.
        _GoBadou[1].transform.parent = _GoBadou[0].transform;
        _GoBadou[1].transform.localPosition = Vector3.zero;

        // Cancel hides the info screen and brings back the main title and the activity center.
        UIEventListener.Get(_GoCancel).onClick = delegate(GameObject go)
        {
            _darenStage.HideStageInfo();
            _darenStage.ShowMainTitle();
            _darenStage.ShowActivityCenter();
        };

        // Prop01 and Button04 both start a challenge of the current stage.
        UIEventListener.Get(_GoChallenge).onClick = delegate(GameObject go)
        {
            _darenStage.ChallengeStage();
        };

        UIEventListener.Get(_GoNewCharts).onClick = delegate(GameObject go)
        {
            _darenStage.HideStageInfo();
            _trafficChart.OpenUI();
        };

        UIEventListener.Get(_GoRule).onClick = delegate(GameObject go)
        {
            UIStation.Class<TrafficRuleUI>().Show();
        };

        UIEventListener.Get(_GoRewardInfo).onClick = delegate(GameObject go)
        {
            UIStation.Class<TrafficPrizeUI>().Show();
        };

        UIEventListener.Get(_GoBadou[0]).onClick = delegate(GameObject go)
        {
            _darenStage.ChallengeStage();
        };

        _HeadObj = new FenvoTec.UIDarenStageInfoHead(_GoPlayer);
        _HeadObj.UpdateName(_darenStage.WinnerName);
        _HeadObj.UpdateHeadSprite(_darenStage.WinnerFBID, _darenStage.WinnerPicID);
        _highestScore.text = _darenStage.HighestScore.ToString();

        ShowChallengeNum();

        // The rule popup opens by itself only the first time. The PlayerPrefs key is set to 1
        // before showing it, so later visits skip it.
        if (PlayerPrefs.GetInt("TRAFFIC_DAREN_RULE", 0) == 0)
        {
            PlayerPrefs.SetInt("TRAFFIC_DAREN_RULE", 1);
            UIStation.Class<TrafficRuleUI>().Show();
        }

        _GoQualified.SetActive(_darenStage.IsPassed);
        StartCoroutine(BadouTalk());
    }

    IEnumerator BadouTalk()
    {
        // Unity's bool test on an object is false when the object is missing or destroyed, so the
        // coroutine then ends at once.
        if (!_GoBadou[3])
        {
            yield break;
        }
        // Four cycles of 1.5 seconds on and 0.3 seconds off, 7.2 seconds in all; the bubble ends
        // hidden.
        for (int i = 0; i < 4; ++i)
        {
            _GoBadou[3].SetActive(true);
            yield return new WaitForSeconds(1.5f);
            _GoBadou[3].SetActive(false);
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// The remaining count is CheckNum minus the CheckSign count, for example 3 - 1 = 2. StageData
    /// must be set first, as OnSelectedStage in the stage list does.
    /// </summary>
    void ShowChallengeNum()
    {
        R_Stage stage = _darenStage.StageData;
        PlayerControl pc = PlayerControl.CurrentControl;
        ushort challengeNum = pc.PlayerData.StaticSignCount.GetCount(stage.CheckSign);

        int remainNum = stage.CheckNum - challengeNum;

        _remainNum.text = remainNum.ToString();
    }
}
