/*
 * Fills one row of a ranking list from a NewChartsInfo entry: score, average time, rank, name,
 * title badge and head icon. Init must run first to find the child widgets and to fix whether the
 * row belongs to the local player. The player row, and any row whose Facebook ID matches the
 * logged-in user, takes its icon from local player data, while other rows use the entry's own
 * fields. SetData can run again on the same row, replacing the title effect it created before.
 */
using UnityEngine;
using System;

public class NewChartsItem : MonoBehaviour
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

    public void Init(bool iIsPlayer)
    {
        m_ImageManager = CommonObject<ImageManager>.Object;

        m_RankInfo1Label = this.FindChild("L01").GetComponent<UILabel>();
        m_RankInfo2Label = this.FindChild("L02").GetComponent<UILabel>();
        m_RankInfo3Label = this.FindChild("L03").GetComponent<UILabel>();
        m_NameLabel = this.FindChild("Label_Name").GetComponent<UILabel>();
        m_RankLabel = this.FindChild("Label_Rank").GetComponent<UILabel>();
        m_EffectParent = this.FindChild("Player");
        m_IconSprite = this.FindChild("Player/Player icon").GetComponent<UISprite>();
        m_TitleNameSprite = this.FindChild("Player/icon").GetComponent<UISprite>();
        m_IsPLayer = iIsPlayer;
    }

    public void SetData(NewChartsInfo iData)
    {
        R_TitleName iTitleRowData = new R_TitleName();
        string iName = string.Empty;

        m_RankInfo1Label.text = "分數：" + iData.mScore;
        // The spend time is divided by 1000 as a float, so 2500 shows as 2.5.
        m_RankInfo3Label.text = "最快平均問答時間：" + (float)iData.mSpendTime / 1000;
        m_RankInfo2Label.gameObject.SetActive(false);

        iName = iData.mName;
        // An entry for the logged-in Facebook user shows that user's current name instead of the
        // stored one.
        if (iData.mFBID == FacebookClient.UserId)
        {
            iName = FacebookClient.UserName;
        }

        // The title comes from local player data on the player row and from the entry's
        // mTitleNameID otherwise.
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
            // Removes the effect from an earlier SetData so reused rows do not stack effects.
            if (m_EffectObj != null)
                GameObject.Destroy(m_EffectObj);
        
            // A title that uses an effect hides the sprite and puts a ranking effect at the
            // sprite's position under the Player node, at unit scale and depth 30.
            if (Convert.ToBoolean(iTitleRowData.UseEffect))
            {
                this.m_TitleNameSprite.gameObject.SetActive(false);
                this.m_EffectObj = ParticleManager.Instance.GetEffectObj(iTitleRowData.PicName, m_IsPLayer, eParticlePos.Ranking);
                this.m_EffectObj.transform.parent = this.m_EffectParent.transform;
                // 改變Scale
                this.m_EffectObj.transform.localScale = Vector3.one;
                this.m_EffectObj.transform.localPosition = this.m_TitleNameSprite.transform.localPosition;
                this.m_EffectObj.GetComponent<UISprite>().depth = 30;

            }
            else
            {
                this.m_TitleNameSprite.LoadSprite(iTitleRowData.PicName);
                this.m_TitleNameSprite.gameObject.SetActive(true);
            }
        }

        if (m_IsPLayer)
        {
            m_RankLabel.text = iData.mRankNo.ToString();
            // A LevelPicID of 0 means the Facebook profile picture; any other value names a row in
            // the R_HeadIcon table.
            if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
                m_ImageManager.GetFBPic(m_IconSprite, FacebookClient.UserId);
            else
            {
                m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)PlayerControl.CurrentControl.PlayerData.LevelPicID).PicName);
            }
            iTitleRowData = TableData.GetData<R_TitleName>((int)PlayerControl.CurrentControl.PlayerData.TitleName);

            // The player row always shows the logged-in Facebook name.
            m_NameLabel.text = "姓名：" + FacebookClient.UserName;
        }
        else
        {
            m_RankLabel.text = iData.mRankNo.ToString();
            if (iData.mFBID == FacebookClient.UserId)
            {
                iTitleRowData = TableData.GetData<R_TitleName>((int)PlayerControl.CurrentControl.PlayerData.TitleName);

                if (PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
                    m_ImageManager.GetFBPic(m_IconSprite, FacebookClient.UserId);
                else
                {
                    m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)PlayerControl.CurrentControl.PlayerData.LevelPicID).PicName);
                }
            }
            else
            {
                iTitleRowData = TableData.GetData<R_TitleName>((int)iData.mTitleNameID);

                // For other users, the same rule uses the entry's mHeadIcon and Facebook ID.
                if (iData.mHeadIcon == 0)
                    m_ImageManager.GetFBPic(m_IconSprite, iData.mFBID);
                else
                {
                    m_ImageManager.GetPic(m_IconSprite, TableData.GetData<R_HeadIcon>((int)iData.mHeadIcon).PicName);
                }
            }

            m_NameLabel.text = "姓名：" + iName;
        }
    }
}
