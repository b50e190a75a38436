/*
 * Drives the end-of-fight result screen. Create looks up labels, head panels and four buttons,
 * then wires them to rematch invite, versus entry, Facebook feed and leave. It then subscribes to
 * the player's provoke choice and fills the screen via UpdateAll. UpdateAll stores the score
 * difference in _deltaScore, which picks win, loss or draw and is reused by Feed and
 * ProcessCastCoin. Two coroutines run in parallel. One shows the enemy's provoke after a delay,
 * and the other locks the rematch button when the enemy wait expires. The shared _enemyIsProvoke
 * flag stops a late enemy provoke after that timeout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using FenvoTec;

public class UI_result : UIControl {

    #region Field
    /// <summary>
    /// Inclusive feed-table ID ranges, one for beating a stage keeper and one each for winning,
    /// losing and drawing against a Facebook opponent.
    /// </summary>
    const ushort FEED_WIN_KEEPER_MIN_ID = 123;
    const ushort FEED_WIN_KEEPER_MAX_ID = 139;
    const ushort FEED_PLAYER_WIN_MIN_ID = 102;
    const ushort FEED_PLAYER_WIN_MAX_ID = 108;
    const ushort FEED_PLAYER_LOSE_MIN_ID = 109;
    const ushort FEED_PLAYER_LOSE_MAX_ID = 115;
    const ushort FEED_PLAYER_TIE_MIN_ID = 116;
    const ushort FEED_PLAYER_TIE_MAX_ID = 121;
    /// <summary>
    /// Indexed 0 win, 1 loss, 2 draw, matching the sign branches on _deltaScore.
    /// </summary>
    string[] RESULT_SPRITES = new string[3] { "word_win", "word_loss", "word_draw" };
    /// <summary>
    /// Only slot 1, the G01 root, is assigned in Create.
    /// </summary>
    GameObject[] _GoRoots = new GameObject[2];
    UISprite _spriteResult;
    GameObject _GoPlayer;
    GameObject _GoEnemy;
    /// <summary>
    /// Slot 0 shows the player's max combo, slot 1 the enemy's.
    /// </summary>
    UILabel[] _CorrectHits = new UILabel[2];
    UILabel _ObtainCoin;
    UILabel _ObtainExp;
    UIFightResultHead _PlayerHeadObj;
    UIFightResultHead _EnemyHeadObj;
    /// <summary>
    /// Buttons B01 to B04: rematch invite, enter versus, Facebook feed, leave.
    /// </summary>
    GameObject[] _GoButtons = new GameObject[4];
    UILabel _labButton1;
    UISprite _Button1_baseSprite2;
    UISprite _Button3_baseSprite;
    UnityEngine.GameObject _crashIcon;

    private Stage _stage;
    private Fight _fight;
    private Provoke _provoke;
    private FightGuide _fightGuide;
    long _deltaScore;
    private bool _enemyIsProvoke;
    private float _timer;
    /// <summary>
    /// Slot 0 is the player's bone, slot 1 the enemy's; they place the winner effect.
    /// </summary>
    private Transform[] _BoneEffects = new Transform[2];
    #endregion

    #region Function

    #region Protected

    protected override void Create()
    {
        PrefabControl pc = GetComponent<PrefabControl>();
        Transform trans = pc.CloneObject.transform;

        #region 資料來源

        // G01 must be found first, because the label and crash-icon lookups search under it.
        GetObject(trans, "G01", out _GoRoots[1]);
        GetObject<UILabel>(_GoRoots[1], "L01/L00", out _CorrectHits[0]);
        GetObject<UILabel>(_GoRoots[1], "L02/L00", out _CorrectHits[1]);
        GetObject<UILabel>(_GoRoots[1], "L03/L00", out _ObtainCoin);
        GetObject<UILabel>(_GoRoots[1], "L04/L00", out _ObtainExp);
        GetObject(_GoRoots[1], "crash", out _crashIcon);

        #endregion
        GetObject<UISprite>(trans, "G01/word_09", out _spriteResult);

        GetObject(trans, "Player", out _GoPlayer);
        GetObject(trans, "Enemy", out _GoEnemy);
        GetObject<Transform>(trans, "Player/player", out _BoneEffects[0]);
        GetObject<Transform>(trans, "Enemy/player", out _BoneEffects[1]);

        _PlayerHeadObj = new UIFightResultHead(_GoPlayer);
        _EnemyHeadObj = new UIFightResultHead(_GoEnemy);

        GetObject(trans, "B01", out _GoButtons[0]);
        GetObject(trans, "B02", out _GoButtons[1]);
        GetObject(trans, "B03", out _GoButtons[2]);
        GetObject(trans, "B04", out _GoButtons[3]);
        GetObject<UILabel>(_GoButtons[0], "Label", out _labButton1);
        GetObject<UISprite>(_GoButtons[0], "B02", out _Button1_baseSprite2);
        GetObject<UISprite>(_GoButtons[2], "Background", out _Button3_baseSprite);
        // The second button sprite stays hidden until an invite or the timeout shows it.
        _Button1_baseSprite2.gameObject.SetActive(false);

        UIEventListener.Get(_GoButtons[0]).onClick = delegate(GameObject go)
        {
            // The collider is disabled first, so repeated taps cannot start a second send during
            // the two-second wait.
            _GoButtons[0].GetComponent<Collider>().enabled = false;
            _labButton1.text = "邀請中";
            _Button1_baseSprite2.gameObject.SetActive(true);
            _Button1_baseSprite2.spriteName = "BTN01_Y";
            StartCoroutine(WaitSendReversus());
        };
        UIEventListener.Get(_GoButtons[1]).onClick = delegate(GameObject go)
        {
            // The result closes only when EnterVersus reports success; otherwise the screen stays.
            if (_stage.EnterVersus())
            {
                _fight.CloseResult();
            }
        };
        UIEventListener.Get(_GoButtons[2]).onClick = delegate(GameObject go)
        {
            Feed();
        };
        UIEventListener.Get(_GoButtons[3]).onClick = delegate(GameObject go)
        {
            // Before the guide is done, leaving goes to the guide classroom and advances the mask
            // step instead of a challenge.
            if (_fightGuide.IsDoneGuide)
            {
                _fight.CloseResult();
                _stage.EnterChallenge();
            }
            else
            {
                _fight.CloseResult();
                CommonObject<SelectEntry>.Object.EnterClassroomForGuide();
                UIStation.Class<MaskUI>().OnNext();
            }
        };

        // The handlers above read these fields only when clicked, but UpdateAll needs _stage and
        // _fight, so these assignments must come before it.
        _stage = CommonObject<Stage>.Object;
        _fight = CommonObject<Fight>.Object;
        _provoke = CommonObject<Provoke>.Object;
        // Plain assignment replaces any earlier handler on the shared Provoke, so only this screen
        // receives the player's later provoke choice.
        _provoke.OnPlayerProvoke = ProcessPlayerProvoke;
        _fightGuide = CommonObject<FightGuide>.Object;
        UpdateAll();
        // A null result runs only the button part of the callback, which sets B03's sprite to
        // BTN01_U and disables its collider.
        CallbackFBFeed(null);
    }

    #endregion
    #region Public
    #endregion
    #region Private
    IEnumerator WaitSendReversus()
    {
        yield return new WaitForSeconds(2f);
        // Sent two seconds after the invite label and sprite change.
        _stage.SendReversus();
    }
    /// <summary>
    /// 發Facebook
    /// </summary>
    private void Feed()
    {
        // An empty or "0" enemy Facebook ID is treated as a stage-keeper fight; UpdateAll uses the
        // same test.
        bool tIsNotFB = string.IsNullOrEmpty(_stage.EnemyFBID) || _stage.EnemyFBID.Equals("0");
        if (tIsNotFB)
        {
            //戰勝小怪
            if (_stage.IsPassKeeper())
            {
                // The feed ID is offset from the stage ID; for example, stage ID 5 gives 123 + 3 =
                // 126.
                int id = FEED_WIN_KEEPER_MIN_ID + (_stage.StageData.ID - 2);
                R_FBFeed tFBFeed = TableData.GetData<R_FBFeed>(id);
                // When not logged in or when no feed row is found, the null-callback path runs and
                // no post is made.
                if (FB.IsLoggedIn && tFBFeed != null)
                {
                    string caption = tFBFeed.Caption;
                    string content = tFBFeed.Content;
                    string picUrl = tFBFeed.PictureUrl;
                    FBController.Instance.Feed(AppSettings.FBFeedLinkUrl,
                                    caption,
                                    string.Empty,
                                    content,
                                    picUrl,
                                    CallbackFBFeed);
                }
                else
                {
                    CallbackFBFeed(null);
                }
            }
            else
            {
                UIStation.Class<MessageUI>().MessageShow("尚未擊敗關主");
            }
        }
        else
        {
            int id = 0;
            if (_deltaScore > 0)
            {
                // The int overload of Random.Range excludes its maximum, so +1 makes the range
                // inclusive; a win picks 102 to 108.
                id = UnityEngine.Random.Range(FEED_PLAYER_WIN_MIN_ID, FEED_PLAYER_WIN_MAX_ID + 1);
            }
            else if (_deltaScore < 0)
            {
                id = UnityEngine.Random.Range(FEED_PLAYER_LOSE_MIN_ID, FEED_PLAYER_LOSE_MAX_ID + 1);
            }
            else
            {
                id = UnityEngine.Random.Range(FEED_PLAYER_TIE_MIN_ID, FEED_PLAYER_TIE_MAX_ID + 1);
            }
            R_FBFeed tFBFeed = TableData.GetData<R_FBFeed>(id);
            if (FB.IsLoggedIn && tFBFeed != null)
            {
                string caption = tFBFeed.Caption;
                // The table text is used as a format string, with arguments 0 to 3 being stage
                // name, correct hits, gold and exp. A placeholder above {3} would make
                // String.Format throw FormatException.
                string content = String.Format(tFBFeed.Content
                    , _stage.StageData.Name
                    , _fight.PlayerCorrectHits
                    , _fight.PlayerObtainGold
                    , _fight.PlayerObtainExp);
                string picUrl = tFBFeed.PictureUrl;
                FBController.Instance.Feed(AppSettings.FBFeedLinkUrl,
                                      caption,
                                      string.Empty,
                                      content,
                                      picUrl,
                                      CallbackFBFeed);
            }
            else
            {
                CallbackFBFeed(null);
            }
        }
    }
    private void CallbackFBFeed(FBResult result)
    {
        // Every call, including a null result, gives B03 the BTN01_U sprite and disables its
        // collider if it has one.
        _Button3_baseSprite.spriteName = "BTN01_U";
        Collider _collider = _GoButtons[2].GetComponent<Collider>();
        if (_collider)
        {
            _collider.enabled = false;
        }
        if (result == null)
        {
            return;
        }
        if (result.Error != null)
        {
            UnityEngine.Debug.LogError("FB發文回傳錯誤：" + result.Error);
            UIStation.Class<MessageUI>().MessageShow("發佈回傳錯誤");
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("FB發文回傳結果：{0}", result.Text));
            bool bPosted = false;
            try
            {
                // Any exception from parsing or from the key lookup is caught and leaves bPosted
                // false, so the success message needs an explicit boolean true.
                JsonData jsonObject = JsonMapper.ToObject(result.Text);
                JsonData posted = jsonObject["posted"];
                if (posted != null && posted.IsBoolean && (bool)posted)
                {
                    bPosted = true;
                }
            }
            catch { }
            if (bPosted)
            {
                UIStation.Class<MessageUI>().MessageShow("發佈成功");
            }
        }
    }
    private void UpdateAll()
    {
        // Both heads start with provoke 0; the player's is updated later through
        // ProcessPlayerProvoke.
        _PlayerHeadObj.UpdateTitle(_stage.PlayerTitleID);
        _PlayerHeadObj.UpdateName(_stage.PlayerName);
        _PlayerHeadObj.UpdateHeadSprite(_stage.PlayerFBID, null, _stage.PlayerLevelPicID);
        _PlayerHeadObj.UpdateScore(_fight.PlayerTotalScore);
        _PlayerHeadObj.UpdateProvoke(0);
        // A keeper opponent shows the stage's boss name and keeper title instead of Facebook
        // profile data.
        if (string.IsNullOrEmpty(_stage.EnemyFBID) || _stage.EnemyFBID.Equals("0"))
        {
            _EnemyHeadObj.UpdateName(_stage.StageData.BossName);
            _EnemyHeadObj.UpdateHeadSprite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
            _EnemyHeadObj.UpdateKeeperTitle();
        }
        else
        {
            _EnemyHeadObj.UpdateName(_stage.EnemyFBName);
            _EnemyHeadObj.UpdateHeadSprite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
            _EnemyHeadObj.UpdateTitle(_stage.EnemyTitleID);
        }
        _EnemyHeadObj.UpdateScore(_fight.EnemyTotalScore);
        _EnemyHeadObj.UpdateProvoke(0);

        // StartCoroutine runs each coroutine up to its first yield immediately, and the rest
        // continues on later frames.
        StartCoroutine(ProcessEnemyProvoke());
        StartCoroutine(WaitProcess());

        // Both scores are cast to long before subtracting, so the difference can go negative; for
        // example, 1200 − 1500 = −300 selects the loss sprite.
        _deltaScore = (long)_fight.PlayerTotalScore - (long)_fight.EnemyTotalScore;
        if (_deltaScore > 0)
        {
            _spriteResult.spriteName = RESULT_SPRITES[0];
            // The combo row appears only for a max combo above 1; a max of 1 hides it.
            _CorrectHits[0].transform.parent.gameObject.SetActive(_fight.PlayerCorrectMaxHits > 1);
            _CorrectHits[0].text = _fight.PlayerCorrectMaxHits.ToString();
            _CorrectHits[1].transform.parent.gameObject.SetActive(false);
        }
        else if (_deltaScore < 0)
        {
            _spriteResult.spriteName = RESULT_SPRITES[1];
            _CorrectHits[0].transform.parent.gameObject.SetActive(false);
            _CorrectHits[1].transform.parent.gameObject.SetActive(_fight.EnemyCorrectMaxHits > 1);
            _CorrectHits[1].text = _fight.EnemyCorrectMaxHits.ToString();
        }
        else
        {
            _spriteResult.spriteName = RESULT_SPRITES[2];
            _CorrectHits[0].transform.parent.gameObject.SetActive(false);
            _CorrectHits[1].transform.parent.gameObject.SetActive(false);
        }
        // Non-negative gold gets a "+" prefix, and a negative amount is shown as CoinToFormat
        // returns it.
        if (_fight.PlayerObtainGold >= 0)
        {
            _ObtainCoin.text = string.Format("+{0}", Fight.CoinToFormat(_fight.PlayerObtainGold));
        }
        else
        {
            _ObtainCoin.text = Fight.CoinToFormat(_fight.PlayerObtainGold);
        }
        _ObtainExp.text = string.Format("+{0}", _fight.PlayerObtainExp);
        _crashIcon.SetActive(_fight.PlayerIsCrash);
        _enemyIsProvoke = false;
        _timer = 0f;
    }

    void ProcessPlayerProvoke()
    {
        // Reads the ID back from the shared Provoke object that UI_provoke wrote before notifying.
        ushort provokeID = CommonObject<Provoke>.Object.PlayerProvokeID;
        _PlayerHeadObj.UpdateProvoke(provokeID);
    }

    System.Collections.IEnumerator ProcessEnemyProvoke()
    {
        // Waits the enemy's provoke delay, then shows it only if the timeout has not already set
        // the flag.
        yield return new WaitForSeconds(_fight.EnemyProvokeTime);
        if (!_enemyIsProvoke)
        {
            _enemyIsProvoke = true;
            _EnemyHeadObj.UpdateProvoke(_fight.EnemyProvokeID);
        }
    }

    System.Collections.IEnumerator WaitProcess()
    {
        float maxTimer = _fight.EnemyWaitSecond;
        // realtimeSinceStartup ignores Time.timeScale, so this wait runs on real seconds even when
        // game time is slowed or paused.
        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            _timer = Time.realtimeSinceStartup - startTime;
            if (_timer >= maxTimer)
            {
                break;
            }
            yield return null;
        }
        // When the wait expires, the rematch button is locked and the flag is set so a pending
        // enemy provoke will not show.
        _labButton1.text = "對手離開";
        _enemyIsProvoke = true;
        _GoButtons[0].GetComponent<Collider>().enabled = false;
        _Button1_baseSprite2.gameObject.SetActive(true);
        _Button1_baseSprite2.spriteName = "BTN01_U";
        _EnemyHeadObj.UpdateProvoke(11);
    }

    /// <summary>
    /// Public and not started in this class; a win plays the enemy coin cast and fireworks, a loss
    /// the player coin cast, and a draw shows nothing.
    /// </summary>
    public System.Collections.IEnumerator ProcessCastCoin()
    {
        if (_deltaScore > 0)
        {
            AudioClipManager.Instance.PlayAudio(eSoundItem.SE_1788);
            _stage.ShowEffect(Stage.EffectType.FightResultEnemyCastCoin);
            _stage.ShowEffect(Stage.EffectType.FightResultWinnerFirework);
        }
        else if (_deltaScore < 0)
        {
            AudioClipManager.Instance.PlayAudio(eSoundItem.SE_1788);
            _stage.ShowEffect(Stage.EffectType.FightResultPlayerCastCoin);
        }

        yield return new WaitForSeconds(1.3f);

        // Both coin effects are hidden without checking which one was shown.
        _stage.HideEffect(Stage.EffectType.FightResultEnemyCastCoin);
        _stage.HideEffect(Stage.EffectType.FightResultPlayerCastCoin);
        if (_deltaScore > 0)
        {
            // The winner effect is placed at the winning side's bone; a draw gets none.
            _stage.ShowEffect(Stage.EffectType.FightResultWinner, _BoneEffects[0].position);
        }
        else if (_deltaScore < 0)
        {
            _stage.ShowEffect(Stage.EffectType.FightResultWinner, _BoneEffects[1].position);
        }
    }
    #endregion
    #region Callback
    #endregion
    #endregion
}
