/*
 * Shows the outcome of a DarenFight round and lets the player share it or leave. Create binds the
 * widgets and calls SetResult, which first fills in the player's name, title and avatar. SetResult
 * then reads the DarenFight results to set the win or loss art, a random remark chosen by the
 * number of correct answers, the count still needed for the stage's sign, and the score. It also
 * fixes the Facebook feed ID that the post button later shares, and CallbackFBFeed then disables
 * that button. The leave button closes the result screens and returns to the activity center, with
 * extra steps that depend on the stage's kind.
 */
using Facebook.Unity;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Clearing_Traffic : UIControl
{

    private UILabel _TitleNameLabel;

    private UILabel _PlayerNameLabel;

    private UILabel _ScoreLabel;
    private Stage _stage;
    private UISprite m_TitleSprite;
    private UISprite m_HeadPic;
    private Transform m_ScoreTrans;
    private UnityEngine.GameObject _GoPlayer;
    private UnityEngine.GameObject[] _GoButtons = new UnityEngine.GameObject[2];
    private UILabel[] _lables = new UILabel[3];
    private UILabel[] _labEffects = new UILabel[2];
    private UISprite _ResultSprite;
    private StageKind _stageKind;
    private int _feedID;
    private UILabel _QuestionNum;
    private byte m_FBPostID;
    private Collider _feedCollider;
    private UISprite _feedBasePic;

    public string m_TitleNameStr
    {
        set { _TitleNameLabel.text = value; }
    }

    public string m_PlayerNameStr
    {
        set { _PlayerNameLabel.text = value; }
    }

    public string m_ScoreStr
    {
        set { _ScoreLabel.text = value; }
    }

    protected override void Create()
    {
        _stage = CommonObject<Stage>.Object;
        Transform tMain = this.GetComponent<PrefabControl>().CloneObject.transform;
        UIControl.GetObject(tMain, "PlayerInfo", out _GoPlayer);
        // 玩家頭銜
        UIControl.GetObject<UILabel>(_GoPlayer, "Label_TitleName", out _TitleNameLabel);

        // 玩家暱稱
        UIControl.GetObject<UILabel>(_GoPlayer, "Label_PlayerName", out _PlayerNameLabel);
        // 玩家頭銜
        UIControl.GetObject<UISprite>(_GoPlayer, "Sprite_TitleName", out m_TitleSprite);
        UIControl.GetObject<UISprite>(_GoPlayer, "Sprite_HeadPic", out m_HeadPic);
        UIControl.GetObject(tMain, "B02", out _GoButtons[0]);
        UIControl.GetObject(tMain, "B03", out _GoButtons[1]);
        UIEventListener.Get(_GoButtons[0]).onClick = OnBtnPostFBClick;
        UIEventListener.Get(_GoButtons[1]).onClick = OnBtnLeaveClick;

        // 勝負結果
        UIControl.GetObject<UISprite>(tMain, "Result/Sprite_ResultType", out _ResultSprite);
        UIControl.GetObject<UILabel>(tMain, "Result/L01/Label_QuestionNum", out _QuestionNum);

        UIControl.GetObject<UILabel>(tMain, "Result/L02", out _lables[0]);
        UIControl.GetObject<UILabel>(tMain, "Result/L03/L00", out _lables[1]);
        UIControl.GetObject<UILabel>(tMain, "Result/L04", out _lables[2]);

        UIControl.GetObject<Transform>(_GoPlayer, "ScoreObj", out m_ScoreTrans);
        UIControl.GetObject<UILabel>(_GoPlayer, "ScoreObj/Label_Score", out _ScoreLabel);

        UIControl.GetObject<UILabel>(tMain, "Lose-EffectLabel", out _labEffects[0]);
        UIControl.GetObject<UILabel>(tMain, "Win-EffectLabel", out _labEffects[1]);
        SetResult();
    }

    /// <summary>
    /// The Facebook user name is preferred, and the in-game name is used when it is empty.
    /// </summary>
    public void SetPlayerInfo()
    {
        var fbName = FacebookClient.UserName;
        if (string.IsNullOrEmpty(fbName))
        {
            // 玩家暱稱
            m_PlayerNameStr = PlayerControl.CurrentControl.PlayerData.Name;
        }
        else
        {
            // 玩家暱稱
            m_PlayerNameStr = fbName;
        }

        // 玩家頭銜
        R_TitleName titleName = TableData.GetData<R_TitleName>((int)(PlayerControl.CurrentControl.PlayerData.TitleName));
        m_TitleNameStr = titleName.TitleName;
        // A title with UseEffect 1 is drawn as a particle effect placed at the sprite's spot under
        // the player block, and the sprite is hidden. Any other value loads PicName into the
        // sprite.
        if (titleName.UseEffect == 1)
        {
            m_TitleSprite.gameObject.SetActive(false);
            var tObj = ParticleManager.Instance.GetEffectObj(titleName.PicName, true, eParticlePos.Null);
            tObj.transform.parent = _GoPlayer.transform;
            tObj.transform.localScale = Vector3.one;
            tObj.transform.localPosition = m_TitleSprite.transform.localPosition;
        }
        else
        {
            m_TitleSprite.gameObject.SetActive(true);
            UISprite_Extra.LoadSprite(m_TitleSprite, titleName.PicName);
        }

        // LevelPicID 0 uses the logged-in Facebook user's picture. Otherwise the avatar is
        // resolved in two steps: from the R_Stage row to its EduIconID, then to the R_HeadIcon
        // picture name.
        if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
        {
            ImageManager MyImageManager = CommonObject<ImageManager>.Object;
            MyImageManager.GetFBPic(m_HeadPic, FacebookClient.UserId);
        }
        else
        {
            R_Stage temp = TableData.GetData<R_Stage>((int)PlayerControl.CurrentControl.PlayerData.LevelPicID);
            R_HeadIcon temp2 = TableData.GetData<R_HeadIcon>((int)temp.EduIconID);
            CommonObject<ImageManager>.Object.GetPic(m_HeadPic, temp2.PicName);
        }
    }

    public void SetResult()
    {
        // Player info is set first, because the win branch places an effect at the avatar's world
        // position.
        SetPlayerInfo();
        DarenFight md = CommonObject<DarenFight>.Object;
        R_Stage data = TableData.GetData<R_Stage>((int)md.ResultStageID);
        var TrafficClearList = TableExtra.GetTrafficClears(TableData.GetList<R_TrafficClear>(), data.ID);
        // Correct answers fall into buckets of six: 0 to 5 gives 1, 6 to 11 gives 2, up to 24 to
        // 29 giving 5, and anything else gives 6. With 14 correct the bucket is 3.
        byte Ground = 0;
        if (0 <= md.CorrectNum && md.CorrectNum <= 5) Ground = 1;
        else if (6 <= md.CorrectNum && md.CorrectNum <= 11) Ground = 2;
        else if (12 <= md.CorrectNum && md.CorrectNum <= 17) Ground = 3;
        else if (18 <= md.CorrectNum && md.CorrectNum <= 23) Ground = 4;
        else if (24 <= md.CorrectNum && md.CorrectNum <= 29) Ground = 5;
        else Ground = 6;

        // Keeps the stage's remarks whose RandID equals the bucket and picks one at random. With
        // no match Data stays null, and the remark label stays empty because it was cleared
        // beforehand.
        List<R_TrafficClear> NewList = new List<R_TrafficClear>();
        if(TrafficClearList != null)
        {
            for(int i = 0; i < TrafficClearList.Count; i++)
            {
                if (TrafficClearList[i].RandID == Ground)
                    NewList.Add(TrafficClearList[i]);
            }
        }
        R_TrafficClear Data = null;
        if (NewList.Count > 0)
            Data = NewList[UnityEngine.Random.Range(0, NewList.Count)];

        _stageKind = (StageKind)data.Kind;
        _lables[0].text = string.Empty;
        // 勝負
        if (md.ResultIsSuccess == 0)
        {
            // A ResultIsSuccess of 0 is a loss. Any other value takes the win branch, which adds
            // fireworks and an effect at the avatar.
            _ResultSprite.spriteName = "word_loss";
            if (Data != null)
            {
                _lables[0].text = Data.ShowText;
                _labEffects[0].text = Data.ShowEffectText;
            }
            _labEffects[0].gameObject.SetActive(true);
            _labEffects[1].gameObject.SetActive(false);
            AudioClipManager.Instance.PlayAudio(eSoundItem.QueenUnselected);
        }
        else
        {
            _ResultSprite.spriteName = "word_win";
            _stage.ShowEffect(Stage.EffectType.FightResultWinnerFirework);
            _stage.ShowEffect(Stage.EffectType.FightResultWinner, m_HeadPic.transform.position);
            if (Data != null)
            {
                _lables[0].text = Data.ShowText;
                _labEffects[1].text = Data.ShowEffectText;
            }
            _labEffects[0].gameObject.SetActive(false);
            _labEffects[1].gameObject.SetActive(true);
            AudioClipManager.Instance.PlayAudio(eSoundItem.QueenSelected);
        }

        // Each bucket owns five feed IDs after the stage's FBFeedID base, and Random.Range
        // excludes its upper bound, so one of the five is chosen. With base 100 and bucket 3 the
        // ID lies between 110 and 114. This first Feed call does not post.
        _feedID = data.FBFeedID + ((Ground - 1) * 5) + UnityEngine.Random.Range(0, 5);
        this.Feed(_feedID, false);

        _QuestionNum.text = md.CorrectNum.ToString();
        // TempNum is how many more of the stage's CheckSign are still needed. CheckNum 5 with a
        // count of 3 gives 2, and the counter is shown. At 0 or below the counter's parent is
        // hidden and the L04 label appears instead.
        int TempNum = PlayerControl.CurrentControl.PlayerData.StaticSignCount.GetCount(data.CheckSign);
        TempNum = data.CheckNum - TempNum;
        if (TempNum > 0)
        {
            _lables[1].text = TempNum.ToString();
            _lables[1].transform.parent.gameObject.SetActive(true);
            _lables[2].gameObject.SetActive(false);
        }
        else
        {
            _lables[1].text = TempNum.ToString();
            _lables[1].transform.parent.gameObject.SetActive(false);
            _lables[2].gameObject.SetActive(true);
        }

        m_ScoreTrans.gameObject.SetActive(true);
        _ScoreLabel.text = md.ObtainScore.ToString();     

    }

    public void OnBtnPostFBClick(UnityEngine.GameObject iObj)
    {
        this.Feed(_feedID, true);
    }

    /// <summary>
    /// Traffic stages also hide TrafficClearUI and restore the main title before the activity
    /// center. Both paths call OrderedInvoke.Remove.
    /// </summary>
    public void OnBtnLeaveClick(UnityEngine.GameObject iObj)
    {
        UIStation.Class<EventResultUI>().Hide();
        switch (_stageKind)
        {
            case StageKind.Traffic:
                UIStation.Class<TrafficClearUI>().Hide();
                CommonObject<OrderedInvoke>.Object.Remove();
                CommonObject<DarenStage>.Object.ShowMainTitle();
                CommonObject<DarenStage>.Object.ShowActivityCenter();
                break;
            default:
                UIStation.Class<EventResultUI>().Hide();
                CommonObject<OrderedInvoke>.Object.Remove();
                CommonObject<DarenStage>.Object.ShowActivityCenter();
                break;
        }
    }

    /// <summary>
    /// With no Facebook login or no feed row, the post button is disabled at once through
    /// CallbackFBFeed(null). When posting, the row's Content template gets the stage name as {0}
    /// and the correct count as {1}.
    /// </summary>
    private void Feed(int feedID, bool isFeed)
    {
        R_FBFeed data = TableData.GetData<R_FBFeed>(feedID);
        if (!FacebookClient.IsLoggedIn || data == null)
        {
            CallbackFBFeed(null);
            return;
        }
        if (isFeed)
        {
            DarenStage s = CommonObject<DarenStage>.Object;
            DarenFight d = CommonObject<DarenFight>.Object;
            string linkUrl = AppSettings.FBFeedLinkUrlOfClassroom;
            string caption = data.Caption;
            string content = string.Format(data.Content, s.StageData.Name, d.CorrectNum);
            string pictureUrl = data.PictureUrl;

            FacebookClient.Feed(linkUrl, caption, content, pictureUrl, CallbackFBFeed);
        }
    }

    /// <summary>
    /// Every call greys the post button and disables its collider, so only one post is offered. A
    /// null result stops there, and an error is logged and reported. Success is announced only when
    /// the raw JSON holds a boolean posted field set to true; a parse failure counts as not posted.
    /// </summary>
    private void CallbackFBFeed(IShareResult result)
    {
        UISprite s;
        UIControl.GetObject<UISprite>(_GoButtons[0], "Background", out s);
        Collider c = _GoButtons[0].GetComponent<Collider>();
        s.spriteName = "BTN01_U";
        if (c)
        {
            c.enabled = false;
        }
        if (result == null)
        {
            return;
        }
        if (result.Error != null)
        {
            Debug.LogError("FB發文回傳錯誤：" + result.Error);
            UIStation.Class<MessageUI>().MessageShow("發佈回傳錯誤", eMessageUIType.Move);
        }
        else
        {
            bool posted = false;
            try
            {
                JsonData mo = JsonMapper.ToObject(result.RawResult);
                JsonData b = mo["posted"];
                if (b != null && b.IsBoolean && (bool)b)
                {
                    posted = true;
                }
            }
            catch
            {
                // NOP
            }
            if (posted)
            {
                UIStation.Class<MessageUI>().MessageShow("發佈成功", eMessageUIType.Move);
            }
        }
    }
}
