/*
 * Result screen shown after a live or daren stage. Create finds labels, sprites and buttons under
 * the cloned prefab and fills in the player's name, title and head picture. SetLiveResultInfo then
 * uses an EventLiveResult to choose the win or lose presentation, the Facebook feed entry and the
 * reward counts. The post button calls Feed to publish that entry. The leave button hides the
 * result UI and returns to the activity centre or the main menu, depending on the stage kind.
 * CallbackFBFeed greys out the post button and reports the share result.
 */
using System;
using UnityEngine;

public class UI_Clearing_01 : UIControl
{
    private UILabel _TitleNameLabel;
    private UILabel _PlayerNameLabel;
    private UILabel _ScoreLabel;
    private Stage _stage;

    private UISprite m_TitleSprite;
    private UISprite m_HeadPic;

    private Transform m_ScoreTrans;
    private Transform m_PlayerInfoTrans;
    private UISprite m_ResultTypeSprite;
    /// <summary>
    /// Set by SetLiveResultInfo and read by the post and leave handlers, so that method must run
    /// before either button is clicked.
    /// </summary>
    private StageKind _stageKind;
    private ushort _feedID;

    private UILabel _QuestionNumLabel;
    private UILabel _DiamondNumLabel;
    private UILabel _CoinNumLabel;
    private UILabel _EXPNumLabel;

    private byte m_FBPostID;

    private Collider _feedCollider;
    private UISprite _feedBasePic;

    /// <summary>
    /// Index 0 is the lose effect label and index 1 the win one; exactly one of them is active
    /// after a result is set.
    /// </summary>
    private GameObject[] _GoEffectLabes = new GameObject[2];

    #region Properties

    /// <summary>
    /// These write-only setters push text straight into labels found in Create, so they only work
    /// after Create has run.
    /// </summary>
    public string m_TitleNameStr
    {
        set
        {
            _TitleNameLabel.text = value;
        }
    }

    public string m_PlayerNameStr
    {
        set
        {
            _PlayerNameLabel.text = value;
        }
    }

    public string m_ScoreStr
    {
        set { _ScoreLabel.text = value; }
    }

    public string m_QuestionNumStr
    {
        set
        {
            _QuestionNumLabel.text = value;
        }
    }

    public string m_DiamondNumStr
    {
        set
        {
            _DiamondNumLabel.text = value;
        }
    }

    public string m_CoinNumStr
    {
        set
        {
            _CoinNumLabel.text = value;
        }
    }

    public string m_EXPNumStr
    {
        set
        {
            _EXPNumLabel.text = value;
        }
    }

    #endregion

    #region override methods

    protected override void Create()
    {
        _stage = CommonObject<Stage>.Object;

        // All lookups are relative to the prefab clone, not to this component's own transform.
        Transform t = GetComponent<PrefabControl>().CloneObject.transform;

        m_PlayerInfoTrans = t.FindChild("PlayerInfo");
        _TitleNameLabel = m_PlayerInfoTrans.FindChild("Label_TitleName").GetComponent<UILabel>();
        _PlayerNameLabel = m_PlayerInfoTrans.FindChild("Label_PlayerName").GetComponent<UILabel>();
        m_TitleSprite = m_PlayerInfoTrans.FindChild("Sprite_TitleName").GetComponent<UISprite>();
        m_HeadPic = m_PlayerInfoTrans.FindChild("Sprite_HeadPic").GetComponent<UISprite>();

        // B02 posts the feed and B03 leaves the screen; B02's collider and background are also
        // kept to disable and restyle it after posting.
        UIEventListener.Get(t.FindChild("B02").gameObject).onClick = OnBtnPostFBClick;
        UIEventListener.Get(t.FindChild("B03").gameObject).onClick = OnBtnLeaveClick;

        m_ResultTypeSprite = t.FindChild("Result/Sprite_ResultType").GetComponent<UISprite>();
        _QuestionNumLabel = t.FindChild("Result/L01/Label_QuestionNum").GetComponent<UILabel>();
        _DiamondNumLabel = t.FindChild("Result/L02/Label_DiamondNum").GetComponent<UILabel>();
        _CoinNumLabel = t.FindChild("Result/L03/Label_CoinNum").GetComponent<UILabel>();
        _EXPNumLabel = t.FindChild("Result/L04/Label_EXPNum").GetComponent<UILabel>();

        m_ScoreTrans = m_PlayerInfoTrans.FindChild("ScoreObj");
        _ScoreLabel = m_ScoreTrans.FindChild("Label_Score").GetComponent<UILabel>();


        GetObject(t, "B02", out _feedCollider);
        GetObject(t, "B02/Background", out _feedBasePic);

        GetObject(t, "Lose-EffectLabel", out _GoEffectLabes[0]);
        GetObject(t, "Win-EffectLabel", out _GoEffectLabes[1]);

        // SetPlayerInfo
        SetPlayerInfo();
    }

    #endregion

    #region public methods

    //FBAccount
    public void SetPlayerInfo()
    {
        // Uses the Facebook user name when it is non-empty and falls back to the stored player
        // name otherwise.
        var name = FacebookClient.UserName;
        if (String.IsNullOrEmpty(name))
        {
            m_PlayerNameStr = PlayerControl.CurrentControl.PlayerData.Name;
        }
        else
        {
            m_PlayerNameStr = name;
        }

        // Looks up the title record by the player's TitleName value cast to int; its PicName
        // serves as either an effect name or a sprite name.
        var Data_TitleName = TableData.GetData<R_TitleName>((int)(PlayerControl.CurrentControl.PlayerData.TitleName));
        m_TitleNameStr = Data_TitleName.TitleName;

        // When UseEffect is 1, the static sprite is hidden and replaced by a particle effect; any
        // other value loads PicName into the sprite.
        if (Data_TitleName.UseEffect == 1)
        {
            m_TitleSprite.gameObject.SetActive(false);
            //add effect..
            var titleEffect = ParticleManager.Instance.GetEffectObj(Data_TitleName.PicName, true, eParticlePos.Null);
            // Parenting the effect under PlayerInfo at unit scale and copying the sprite's local
            // position places it in the hidden sprite's slot.
            titleEffect.transform.parent = m_PlayerInfoTrans.transform;
            titleEffect.transform.localScale = Vector3.one;
            titleEffect.transform.localPosition = m_TitleSprite.transform.localPosition;
        }
        else
        {
            m_TitleSprite.gameObject.SetActive(true);
            UISprite_Extra.LoadSprite(m_TitleSprite, Data_TitleName.PicName);
        }

        // A LevelPicID of 0 selects the Facebook profile picture; otherwise the stage record's
        // EduIconID picks the head icon image.
        if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
        {
            var img = CommonObject<ImageManager>.Object;
            img.GetFBPic(m_HeadPic, FacebookClient.UserId);
        }
        else
        {
            var stage = TableData.GetData<R_Stage>(PlayerControl.CurrentControl.PlayerData.LevelPicID);
            var head = TableData.GetData<R_HeadIcon>(stage.EduIconID);
            CommonObject<ImageManager>.Object.GetPic(m_HeadPic, head.PicName);
        }

    }

    public void SetLiveResultInfo(EventLiveResult iResult)
    {
        // The stage record supplies both the stage kind, which decides navigation and score
        // display, and the base feed ID.
        var stage = TableData.GetData<R_Stage>(iResult.m_StageID);

        _stageKind = (StageKind)stage.Kind;
        _feedID = stage.FBFeedID;

        // A result type of 0 is a loss and uses the feed entry after the base one. For example,
        // FBFeedID 20 means entry 21 on a loss and entry 20 on a win.
        if (iResult.m_ResultType == 0)//Failed
        {
            _feedID++;
            m_ResultTypeSprite.spriteName = "word_loss";
            _GoEffectLabes[0].SetActive(true);
            _GoEffectLabes[1].SetActive(false);
            AudioClipManager.Instance.PlayAudio(eSoundItem.QueenUnselected);
        }
        else //Win
        {
            _feedID = _feedID;
            m_ResultTypeSprite.spriteName = "word_win";
            // Plays both win effects; the second is placed at the head picture's world position.
            _stage.ShowEffect(Stage.EffectType.FightResultWinnerFirework);
            _stage.ShowEffect(Stage.EffectType.FightResultWinner, m_HeadPic.transform.position);
            _GoEffectLabes[0].SetActive(false);
            _GoEffectLabes[1].SetActive(true);
            AudioClipManager.Instance.PlayAudio(eSoundItem.QueenSelected);
        }

        // With isFeed false nothing is posted. If the player is not logged in or the entry is
        // missing, the post button is disabled now through the null callback.
        Feed(_feedID, false);

        m_QuestionNumStr = iResult.m_CurrectNum.ToString();
        m_DiamondNumStr = iResult.m_DiamondNum.ToString();
        m_CoinNumStr = iResult.m_CoinNum.ToString();
        m_EXPNumStr = iResult.m_EXPNum.ToString();

        // Only Daren shows the score block and Live hides it; any other kind leaves it as it was.
        switch (_stageKind)
        {
            case StageKind.Daren:
                m_ScoreTrans.gameObject.SetActive(true);
                _ScoreLabel.text = iResult.Score.ToString();
                break;
            case StageKind.Live:
                m_ScoreTrans.gameObject.SetActive(false);
                break;
        }
    }

    public void OnBtnPostFBClick(GameObject iObj)
    {
        // Reuses the feed ID chosen in SetLiveResultInfo, including the +1 applied on a loss.
        Feed(_feedID, true);
    }

    public void OnBtnLeaveClick(GameObject iObj)
    {
        // Clears the shared fight-start flag before leaving the result screen.
        CommonObject<FBBattleFight>.Object.IsStartFight = false;
        UIStation.Class<EventResultUI>().Hide();
        // Any stage kind other than Daren or Live only hides the result UI, without navigating
        // anywhere.
        switch (_stageKind)
        {
            case StageKind.Daren:
                CommonObject<OrderedInvoke>.Object.Remove();
                CommonObject<DarenStage>.Object.ShowActivityCenter();
                break;
            case StageKind.Live:
                UIStation.Class<MainMenuUI>().Show();
                AudioClipManager.Instance.PlayBGM(eSoundItem.BGM_LOBBY);
                break;
        }
    }

    #endregion

    private void Feed(int feedID, bool isFeed)
    {
        // Posts only when the player is logged in, the feed record exists and isFeed is true. A
        // missing login or record goes straight to the callback with null.
        var feed = TableData.GetData<R_FBFeed>(feedID);
        if (FacebookClient.IsLoggedIn && feed != null)
        {
            if (isFeed)
            {
                var caption = feed.Caption;
                var description = feed.Content;
                var picture = feed.PictureUrl;
                // The link URL comes from app settings; the caption, description and picture come
                // from the feed record.
                FacebookClient.Feed(AppSettings.FBFeedLinkUrlOfClassroom, caption, description, picture, CallbackFBFeed);
            }
        }
        else
        {
            CallbackFBFeed(null);
        }
    }

    private void CallbackFBFeed(Facebook.Unity.IShareResult result)
    {
        // Runs on every call, including the null one, so the button gets the BTN01_U look and its
        // collider is disabled, blocking further posts.
        _feedBasePic.spriteName = "BTN01_U";
        if (_feedCollider)
        {
            _feedCollider.enabled = false;
        }

        // A null result means no share was attempted, so there is nothing to report.
        if (result == null)
        {
            return;
        }

        // Share errors are logged and shown to the player as a move-style message.
        if (result.Error != null)
        {
            Debug.LogError("FB發文回傳錯誤：" + result.Error);
            UIStation.Class<MessageUI>().MessageShow("發佈回傳錯誤", eMessageUIType.Move);
        }
        else
        {
            bool isPosted = false;
            // Reports success only when RawResult parses and has a boolean "posted" field set to
            // true. A parse failure or missing field is caught and shows nothing.
            try
            {
                var jsonObj = LitJson.JsonMapper.ToObject(result.RawResult);
                var posted = jsonObj["posted"];
                if (posted != null && posted.IsBoolean && (bool)posted)
                {
                    isPosted = true;
                }
            }
            catch
            { }

            if (isPosted)
            {
                UIStation.Class<MessageUI>().MessageShow("發佈成功", eMessageUIType.Move);
            }
        }
    }
}
