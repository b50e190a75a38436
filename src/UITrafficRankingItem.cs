/*
 * Fills one row of the daily or weekly traffic ranking from a NewChartsInfo entry. Init finds the
 * child widgets, with L00 optional, and fixes whether the row is the local player's. SetData then
 * sets the rank, title badge, head icon and board-specific text. The icon comes from local data on
 * the player row and on any row whose Facebook ID is the logged-in user's, but only the player row
 * takes the local Facebook name. On the week board, a player who has not passed DarenStage sees
 * the L00 label in place of name, finish time and title.
 */
using UnityEngine;
using System;

public class UITrafficRankingItem : MonoBehaviour
{
    private UILabel m_RankInfo1Label;

    private UILabel m_RankInfo2Label;

    private UILabel m_RankInfo3Label;

    private UILabel m_NameLabel;

    private UILabel m_RankLabel;

    private UISprite m_IconSprite;

    private UISprite m_TitleNameSprite;

    private ImageManager m_ImageManager;

    private Transform m_EffectParent;

    private bool m_IsPLayer;

    private GameObject m_EffectObj;

    private UILabel _label0;

    public void Init(bool iIsPlayer)
    {
        m_ImageManager = CommonObject<ImageManager>.Object;

        m_NameLabel = this.FindChild("Label_Name").GetComponent<UILabel>();
        m_RankLabel = this.FindChild("Label_Rank").GetComponent<UILabel>();
        // L00 is optional; when it is missing, _label0 stays null and each later use checks for
        // that.
        if(this.FindChild("L00") != null)
        { _label0 = this.FindChild("L00").GetComponent<UILabel>(); }
        m_RankInfo1Label = this.FindChild("L01").GetComponent<UILabel>();
        m_RankInfo2Label = this.FindChild("L02").GetComponent<UILabel>();
        m_RankInfo3Label = this.FindChild("L03").GetComponent<UILabel>();
        m_EffectParent = this.FindChild("Player");
        m_IconSprite = this.FindChild("Player/Player icon").GetComponent<UISprite>();
        m_TitleNameSprite = this.FindChild("Player/icon").GetComponent<UISprite>();
        m_IsPLayer = iIsPlayer;
    }

    public void SetData(NewChartsInfo iData, UI_newCharts_Traffic.RankingType rankingType)
    {
        m_RankLabel.text = iData.mRankNo.ToString();

        R_TitleName iTitleRowData;
        if (m_IsPLayer)
        {
            iTitleRowData = TableData.GetData<R_TitleName>((int)PlayerControl.CurrentControl.PlayerData.TitleName);
        }
        else
        {
            iTitleRowData = TableData.GetData<R_TitleName>((int)iData.mTitleNameID);
        }
        if (iTitleRowData != null)
        {
            // Destroys the effect from an earlier SetData so a reused row keeps at most one.
            if (m_EffectObj != null)
                GameObject.Destroy(m_EffectObj);
            if (Convert.ToBoolean(iTitleRowData.UseEffect))
            {
                this.m_TitleNameSprite.gameObject.SetActive(false);
                // The effect replaces the hidden sprite: it is placed under the Player node at the
                // sprite's position, with unit scale and depth 30.
                this.m_EffectObj = ParticleManager.Instance.GetEffectObj(iTitleRowData.PicName, m_IsPLayer, eParticlePos.Ranking);
                this.m_EffectObj.transform.parent = this.m_EffectParent.transform;
                // 改變Scale
                this.m_EffectObj.transform.localScale = Vector3.one;
                this.m_EffectObj.transform.localPosition = this.m_TitleNameSprite.transform.localPosition;
                this.m_EffectObj.GetComponent<UISprite>().depth = 30;
            }
            else
            {
                // Without an effect, the sprite shows the title's picture. It is hidden when the
                // rank number is 0.
                this.m_TitleNameSprite.LoadSprite(iTitleRowData.PicName);
                this.m_TitleNameSprite.gameObject.SetActive(iData.mRankNo == 0 ? false : true);
            }
        }

        if (m_IsPLayer)
        {
            // LevelPicID 0 means the logged-in user's Facebook picture; other values name an
            // R_HeadIcon row.
            if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
                m_ImageManager.GetFBPic(m_IconSprite, FacebookClient.UserId);
            else
            {
                m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)PlayerControl.CurrentControl.PlayerData.LevelPicID).PicName);
            }
        }
        else
        {
            // An entry for the logged-in Facebook user is drawn with local data, like the player
            // row.
            if (iData.mFBID == FacebookClient.UserId)
            {
                if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
                    m_ImageManager.GetFBPic(m_IconSprite, FacebookClient.UserId);
                else
                {
                    m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)PlayerControl.CurrentControl.PlayerData.LevelPicID).PicName);
                }
            }
            else
            {
                // For other users, mHeadIcon 0 loads their Facebook picture by mFBID; otherwise
                // the R_HeadIcon row is used.
                if (iData.mHeadIcon == 0)
                    m_ImageManager.GetFBPic(m_IconSprite, iData.mFBID);
                else
                {
                    m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)iData.mHeadIcon).PicName);
                }
            }
        }

        string iName = iData.mName;
        // Only the player row swaps in the Facebook name; a matching mFBID on another row keeps
        // the stored name.
        if (m_IsPLayer)
        {
            iName = FacebookClient.UserName;
        }

        // Any ranking type other than Day or Week leaves the text labels unchanged.
        switch (rankingType)
        {
            case UI_newCharts_Traffic.RankingType.Day:
                if (_label0 != null) _label0.transform.gameObject.SetActive(false);
                m_NameLabel.text = string.Format("姓名：{0}", iName);
                m_RankInfo1Label.text = string.Format("最高成績：{0}", iData.mScore);
                m_RankInfo2Label.gameObject.SetActive(false);
                // Spend time is divided by 1000, so 3250 shows as 3.25.
                m_RankInfo3Label.text = string.Format("平均答題時間：{0}", (float)iData.mSpendTime / 1000);
                break;
            case UI_newCharts_Traffic.RankingType.Week:
                m_NameLabel.text = string.Format("姓名：{0}", iName);
                // Month, day, hour, minute and second are padded to two digits; the year is
                // printed as is.
                m_RankInfo1Label.text = string.Format("過關時間：{0}/{1:00}/{2:00}  {3:00}:{4:00}:{5:00}",
                    iData.FinishTime.Year,
                    iData.FinishTime.Month,
                    iData.FinishTime.Day,
                    iData.FinishTime.Hour,
                    iData.FinishTime.Minute,
                    iData.FinishTime.Second);
                m_RankInfo2Label.gameObject.SetActive(false);
                m_RankInfo3Label.text = "※本排行榜更新時間為每日24:00";
                // The update-time note appears only on the player row.
                m_RankInfo3Label.gameObject.SetActive(m_IsPLayer);

                bool isFinished = CommonObject<DarenStage>.Object.IsPassed;
                // This runs after the title logic above, so on the week board the title sprite is
                // shown or hidden here regardless of rank 0 or a title effect. A player who has
                // not passed sees L00 in place of title, name and finish time, and everyone else
                // sees those three.
                if (m_IsPLayer && !isFinished)
                {
                    if (_label0 != null) _label0.transform.gameObject.SetActive(true);
                    m_TitleNameSprite.gameObject.SetActive(false);
                    m_NameLabel.gameObject.SetActive(false);
                    m_RankInfo1Label.gameObject.SetActive(false);
                }
                else
                {
                    if (_label0 != null) _label0.transform.gameObject.SetActive(false);
                    m_TitleNameSprite.gameObject.SetActive(true);
                    m_NameLabel.gameObject.SetActive(true);
                    m_RankInfo1Label.gameObject.SetActive(true);
                }
                break;
        }
    }
}
