/*
 * A prompt that asks the player to pass a stage keeper before entering a stage.
 * ChallengeKeeper.ShowPrompt shows the prompt UI unless the stage reports the keeper as passed,
 * and returns whether it did. The UI fills its labels from the stage's boss and check data. Its
 * accept button calls SetChallenge and then Close, so Close invokes OnChallenge. Its decline
 * button only closes.
 */
using System;
using UnityEngine;
using FenvoTec;

public class UI_ChallengeKeeper : UIControl
{
    UIVersusHead _uiBossHead;
    Stage _stage;
    ChallengeKeeper _challengeKeeper;
    UILabel[] _labels = new UILabel[2];
    GameObject[] _buttons = new GameObject[2];

    protected override void Create()
    {
        PrefabControl prefabControl = GetComponent<PrefabControl>();
        Transform thisTransform = prefabControl.CloneObject.transform;
        GetObject(thisTransform, "L01", out _labels[0]);
        GetObject(thisTransform, "L12", out _labels[1]);
        GetObject(thisTransform, "B01", out _buttons[0]);
        GetObject(thisTransform, "B02", out _buttons[1]);

        // The lambdas read _challengeKeeper only when clicked, so assigning it a few lines later
        // still works.
        UIEventListener.Get(_buttons[0]).onClick = (GameObject obj) => { _challengeKeeper.SetChallenge(); _challengeKeeper.Close(); };
        UIEventListener.Get(_buttons[1]).onClick = (GameObject obj) => { _challengeKeeper.Close(); };

        _stage = CommonObject<Stage>.Object;
        _challengeKeeper = CommonObject<ChallengeKeeper>.Object;

        _uiBossHead = new UIVersusHead(thisTransform.gameObject);
        _uiBossHead.ShowKeeperTitle();
        _uiBossHead.ShowName = _stage.StageData.BossName;
        _uiBossHead.UpdateHeadSpite(null, _stage.StageData.BossIcon, (int)eEventHeadType.Enemy);
        _labels[0].text = string.Format("要通過{0}次我的考試\n才能進入\n{1}", _stage.StageData.CheckNum, _stage.StageData.Name);
        // Progress is the player's count for the stage's CheckSign shown against CheckNum. For
        // example, 2 passes of 5 reads 2/5.
        _labels[1].text = string.Format("目前進度   {0}/{1}", PlayerControl.CurrentControl.PlayerData.StaticSignCount.GetCount(_stage.StageData.CheckSign), _stage.StageData.CheckNum);
    }
}
public class ChallengeKeeper
{
    ChallengeKeeperUI _ChallengeKeeperUI;
    bool _isChallenge;
    public Action OnChallenge;

    public ChallengeKeeper()
    {
    }
    /// <summary>
    /// Clears the accept flag on each prompt so a previous accept cannot fire OnChallenge again.
    /// The UI instance is fetched once and then reused.
    /// </summary>
    public bool ShowPrompt()
    {
        _isChallenge = false;
        Stage _stage = CommonObject<Stage>.Object;
        if (_stage.IsPassKeeper())
            return false;

        if (!_ChallengeKeeperUI)
            _ChallengeKeeperUI = UIStation.Class<ChallengeKeeperUI>();

        _ChallengeKeeperUI.Show();
        return true;
    }
    /// <summary>
    /// Hides the UI if one was fetched, and invokes OnChallenge only when SetChallenge ran since
    /// the last ShowPrompt.
    /// </summary>
    public void Close()
    {
        if (_ChallengeKeeperUI)
            _ChallengeKeeperUI.Hide();

        if (_isChallenge)
        {
            if (OnChallenge != null)
                OnChallenge();
        }
    }
    public void SetChallenge()
    {
        _isChallenge = true;
    }
}
