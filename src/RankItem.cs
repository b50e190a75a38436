/*
 * Fills one ranking row, which is either the player's own row or another entry. Init must be
 * called first to cache the labels and sprites and to record which kind of row this is. SetData
 * then writes the type-specific stats and picks the rank number, display name, head icon and title
 * sprite. For the player's own row, and for any row whose Facebook ID matches the logged-in user,
 * icon and title come from the local player data rather than from the row.
 */
using UnityEngine;

public class RankItem : MonoBehaviour
{
  private UILabel m_RankInfo1Label;
  private UILabel m_RankInfo2Label;
  private UILabel m_RankInfo3Label;
  private UILabel m_NameLabel;
  private UILabel m_RankLabel;
  private UISprite m_IconSprite;
  private UISprite m_TitleNameSprite;
  private ImageManager m_ImageManager;
  private bool m_IsPLayer;

  private void Start()
  {
  }

  private void Update()
  {
  }

  public void Init(bool iIsPlayer)
  {
    this.m_ImageManager = CommonObject<ImageManager>.Object;
    this.m_RankInfo1Label = this.FindChild("L01").GetComponent<UILabel>();
    this.m_RankInfo2Label = this.FindChild("L02").GetComponent<UILabel>();
    this.m_RankInfo3Label = this.FindChild("L03").GetComponent<UILabel>();
    this.m_NameLabel = this.FindChild("Label_Name").GetComponent<UILabel>();
    this.m_RankLabel = this.FindChild("Label_Rank").GetComponent<UILabel>();
    this.m_IconSprite = this.FindChild("Player/Player icon").GetComponent<UISprite>();
    this.m_TitleNameSprite = this.FindChild("Player/icon").GetComponent<UISprite>();
    this.m_IsPLayer = iIsPlayer;
  }

  public void SetData(RankingInfo iData, eRankType iType)
  {
    R_TitleName r_TitleName = new R_TitleName();
    uint num = 0U;
    string empty = string.Empty;
    switch (iType)
    {
      case eRankType.FB:
        this.m_RankInfo1Label.text = "等級：" + (object) iData.mLevel;
        this.m_RankInfo2Label.text = "答題數：" + (object) iData.mAnswer;
        // Spend time is divided by 1000 for display, e.g. 2500 shows as 2.5.
        this.m_RankInfo3Label.text = "最快平均問答時間：" + (object) ((float) iData.mSpendTime / 1000f);
        this.m_RankInfo3Label.gameObject.SetActive(true);
        num = iData.mMyFBRankNo;
        // In the Facebook ranking, other rows take their name from the friend list; if the friend
        // is not found the name stays empty.
        if (!this.m_IsPLayer)
        {
          FBFriend fbFriend = FBController.Instance.SearchFriend(iData.mFBID);
          if (fbFriend != null)
          {
            empty = fbFriend.name;
            break;
          }
          break;
        }
        break;
      case eRankType.Answer:
        this.m_RankInfo1Label.text = "答題數：" + (object) iData.mAnswer;
        // Win rate is stored scaled by 1000, e.g. 65432 shows as 65.432%.
        this.m_RankInfo2Label.text = "勝率：" + (object) ((float) iData.mWinRate / 1000f) + "%";
        this.m_RankInfo3Label.gameObject.SetActive(false);
        num = iData.mMyAnswerRankNo;
        empty = iData.mName;
        break;
      case eRankType.Coin:
        this.m_RankInfo1Label.text = "金幣：" + (object) iData.mCoinNum;
        this.m_RankInfo2Label.text = "勝率：" + (object) ((float) iData.mWinRate / 1000f) + "%";
        this.m_RankInfo3Label.gameObject.SetActive(false);
        num = iData.mMyCoinRankNo;
        empty = iData.mName;
        break;
      case eRankType.Level:
        this.m_RankInfo1Label.text = "等級：" + (object) iData.mLevel;
        this.m_RankInfo2Label.text = "勝率：" + (object) ((float) iData.mWinRate / 1000f) + "%";
        this.m_RankInfo3Label.gameObject.SetActive(false);
        num = iData.mMyLevelRankNo;
        empty = iData.mName;
        break;
    }
    // The user's own name replaces the row name whenever the Facebook IDs match.
    if (iData.mFBID == FBController.Instance.UserID)
      empty = FBController.Instance.UserName;
    if (this.m_IsPLayer)
    {
      // The player row shows its type-specific own rank, while other rows show mRankNo.
      this.m_RankLabel.text = num.ToString();
      // A LevelPicID of 0 loads the Facebook picture; otherwise the head-icon table gives the
      // picture name.
      if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0U)
        this.m_ImageManager.GetFBPic(this.m_IconSprite, FBController.Instance.UserID);
      else
        this.m_ImageManager.GetPic(this.m_IconSprite, TableData.GetData<R_HeadIcon>((int) PlayerControl.CurrentControl.PlayerData.LevelPicID, true).PicName);
      r_TitleName = TableData.GetData<R_TitleName>((int) PlayerControl.CurrentControl.PlayerData.TitleName, true);
      // The player row always shows the user's own name.
      this.m_NameLabel.text = "姓名：" + FBController.Instance.UserName;
    }
    else
    {
      this.m_RankLabel.text = iData.mRankNo.ToString();
      if (iData.mFBID == FBController.Instance.UserID)
      {
        if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0U)
          this.m_ImageManager.GetFBPic(this.m_IconSprite, FBController.Instance.UserID);
        else
          this.m_ImageManager.GetPic(this.m_IconSprite, TableData.GetData<R_HeadIcon>((int) PlayerControl.CurrentControl.PlayerData.LevelPicID, true).PicName);
        r_TitleName = TableData.GetData<R_TitleName>((int) PlayerControl.CurrentControl.PlayerData.TitleName, true);
      }
      else
      {
        // An mHeadIcon of 0 likewise falls back to the row's Facebook picture.
        if (iData.mHeadIcon == 0U)
          this.m_ImageManager.GetFBPic(this.m_IconSprite, iData.mFBID);
        else
          this.m_ImageManager.GetPic(this.m_IconSprite, TableData.GetData<R_HeadIcon>((int) iData.mHeadIcon, true).PicName);
        r_TitleName = TableData.GetData<R_TitleName>((int) iData.mTitleNameID, true);
      }
      this.m_NameLabel.text = "姓名：" + empty;
    }
    // When the title lookup gives null, the sprite keeps its previous name.
    if (r_TitleName == null)
      return;
    this.m_TitleNameSprite.spriteName = r_TitleName.PicName;
  }
}
