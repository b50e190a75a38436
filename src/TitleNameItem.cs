/*
 * Shows one title-name cell. Init caches the child objects by name. SetData looks up the title
 * record from table data by ID and stores that ID. It then shows the black cover unless the
 * entry's flag equals FLAG_REACH_CODE, and writes the title text. SetFrameColor tints the frame
 * sprite.
 */
using UnityEngine;

public class TitleNameItem : MonoBehaviour
{
    private Transform m_BlackCoverTrans;
    private UILabel m_TitleNameLabel;
    private UISprite m_IconSprite;
    private UISprite m_FrameSprite;

    public const int FLAG_NOT_REACH_CODE = 0;
    public const int FLAG_REACH_CODE = 1;

    public ushort m_RecordID;

    public const int USE_EFFECT_CODE = 1;


	void Start () 
    {      
	}

    public void Init()
    {
        m_BlackCoverTrans = Extension.FindChild(this, "Black");
        m_TitleNameLabel = Extension.FindChild(this, "L01").GetComponent<UILabel>();
        m_IconSprite = Extension.FindChild(this, "icon").GetComponent<UISprite>();
        m_FrameSprite = Extension.FindChild(this, "BCTN02_D").GetComponent<UISprite>();
    }

    /// <summary>
    /// Requires Init first, since every cached child is used here.
    /// </summary>
    public void SetData(ShowTitleNameData iData)
    {
        R_TitleName iRtitleData = TableData.GetData<R_TitleName>(iData.m_TitleNameID);

        m_RecordID = iData.m_TitleNameID;
        // Any flag other than 1, not only 0, leaves the black cover shown.
        if (iData.m_GetFlag == FLAG_REACH_CODE)
        {
            m_BlackCoverTrans.gameObject.SetActive(false);     
        }
        else
	    {
            m_BlackCoverTrans.gameObject.SetActive(true);
	    }

        m_TitleNameLabel.text = iRtitleData.TitleName;              
    }

    public void SetFrameColor(Color iColor)
    {
        m_FrameSprite.color = iColor;  
    }

	void Update () {
	
	}
}
