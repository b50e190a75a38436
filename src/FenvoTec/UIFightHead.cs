/*
 * Shows one side's head panel in a fight. Name, title and portrait go through a wrapped
 * UIVersusHead, alongside a score label and bar and a provoke speech bubble. FightInitPlayer and
 * FightInitEnemy fill it from Stage and player data and reset the score and bubble. UpdateScore
 * counts the shown score up toward the new value in steps on a coroutine. UpdateProvoke shows a
 * table text in the bubble for five seconds.
 */
using System;
using System.Collections;
using UnityEngine;

namespace FenvoTec
{
    public class UIFightHead : ViewPageBase
    {
        private Stage _stage;
        private Fight _fight;
        private UIVersusHead _HeadView;
        private UILabel _scoreLabel;
        private UISprite _scoreSlider;
        private UILabel _labProvoke;
        private GameObject _GoSelectProvokeEvent;
        private uint _maxScore;
        private uint _showScore;
        private uint _realScore;

        public UIFightHead(GameObject view) : base(view)
        {
            _HeadView = new UIVersusHead(view);
            _scoreLabel = transform.Find("L01").GetComponent<UILabel>();
            _scoreSlider = transform.Find("Progress Bar/Foreground").GetComponent<UISprite>();
            _labProvoke = transform.Find("icon_talk/L_talk").GetComponent<UILabel>();
            Transform playerBoard = transform.Find("BOD_player");
            // Only the instance whose own transform is named "Player" and has a BOD_player child
            // gets a click handler that opens Provoke.
            if (playerBoard && transform.name.Equals("Player"))
            {
                _GoSelectProvokeEvent = playerBoard.gameObject;
                UIEventListener.Get(_GoSelectProvokeEvent).onClick = (GameObject go) =>
                {
                    CommonObject<Provoke>.Object.Show();
                };
            }
            _stage = CommonObject<Stage>.Object;
            _fight = CommonObject<Fight>.Object;
        }

        public void FightInitPlayer()
        {
            PlayerData playerData = PlayerControl.CurrentControl.PlayerData;
            ShowTitle = playerData.TitleName;
            ShowName = _stage.PlayerName;
            UpdateHeadSpite(FBController.Instance.UserID, null, _stage.PlayerLevelPicID);
            UpdateProvoke(0);
            UpdateScore(0u, 0u);
        }

        public void FightInitEnemy()
        {
            // An empty or "0" enemy id is treated as the stage boss, so the boss name and the
            // keeper title are shown. Otherwise the enemy's own name and title are used; the
            // portrait call is the same either way.
            if (string.IsNullOrEmpty(_stage.EnemyFBID) || _stage.EnemyFBID.Equals("0"))
            {
                ShowName = _stage.StageData.BossName;
                UpdateHeadSpite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
                ShowKeeyerTitle();
            }
            else
            {
                ShowName = _stage.EnemyFBName;
                UpdateHeadSpite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
                ShowTitle = _stage.EnemyTitleID;
            }
            UpdateScore(0u, 0u);
            UpdateProvoke(0);
        }

        public Vector3 AnswerErrorEffectPos
        {
            get { return _HeadView.AnswerErrorEffectPos; }
        }

        protected ushort ShowTitle
        {
            set { _HeadView.ShowTitle = value; }
        }

        protected void ShowKeeyerTitle()
        {
            _HeadView.ShowKeeperTitle();
        }

        protected string ShowName
        {
            set { _HeadView.ShowName = value; }
        }

        protected void UpdateHeadSpite(string fbid, string boosPicName, ushort levelPicID)
        {
            _HeadView.UpdateHeadSpite(fbid, boosPicName, levelPicID);
        }

        public void UpdateScore(uint score, uint maxScore)
        {
            // Zero for either value resets the display at once and starts no coroutine; _maxScore
            // and _realScore keep their old values.
            if (maxScore <= 0u || score <= 0u)
            {
                _showScore = 0u;
                _scoreLabel.text = "0";
                _scoreSlider.fillAmount = 0f;
            }
            else
            {
                _maxScore = maxScore;
                _realScore = score;
                // The count-up runs as a coroutine on the slider's component.
                _scoreSlider.StartCoroutine(ProcessScoreAccumulativeEffect());
            }
        }

        private IEnumerator ProcessScoreAccumulativeEffect()
        {
            // The step is a tenth of the gap, at least 1. Going from 0 to 95 steps by 9 (9, 18 …
            // 90), then clamps to 95, one tick per 0.1 s.
            uint stepScore = Math.Max(1u, (_realScore - _showScore) / 10u);
            while (_showScore < _realScore)
            {
                _showScore += stepScore;
                if (_showScore > _realScore)
                {
                    _showScore = _realScore;
                }
                _scoreLabel.text = _showScore.ToString();
                // The bar fill is the shown score as a fraction of the max, for example 45 of 90
                // is 0.5.
                _scoreSlider.fillAmount = (float)((double)_showScore / (double)_maxScore);
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void UpdateProvoke(ushort provokeID)
        {
            // The old bubble is cleared first, so an ID with no table entry leaves the bubble
            // hidden.
            CloseProvoke();
            R_ProvokeTalk provokeTalk;
            if (TableData.GetData<R_ProvokeTalk>((int)provokeID, out provokeTalk))
            {
                _labProvoke.transform.parent.gameObject.SetActive(true);
                _labProvoke.text = provokeTalk.Text;
                // The bubble hides itself again after 5 seconds.
                _labProvoke.StartCoroutine(CloseProvoke(5f));
            }
        }

        private void CloseProvoke()
        {
            _labProvoke.transform.parent.gameObject.SetActive(false);
            _labProvoke.text = string.Empty;
        }

        private IEnumerator CloseProvoke(float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            CloseProvoke();
        }
    }
}
