/*
 * Fills a player profile page once, in Create, from the current PlayerData, the Facebook user name
 * and lookups in the title, stage and head-icon tables. Setter-only properties turn raw values
 * into label text that starts with a coloured caption. Four buttons each hide PlayerInfoUI and
 * open another UI, dispatched on the clicked object's name. Nothing is refreshed after Create, so
 * a change made elsewhere appears only when the page is created again.
 */
using UnityEngine;
using System.Collections.Generic;
using TableEnum;
public class UI_019 : UIControl {

    /// <summary>
    /// Takes the combat count as {0} and the win count as {1}.
    /// </summary>
    private string m_Str_Combat = "[ffe486]戰績 [-]{0}戰  {1}勝";

    private const byte NameLength = 20;


    #region UI Object
    private GameObject m_UIObj;

	private UIButton m_Btn_ChangeTitle;
	private UIButton m_Btn_ChangeHeadIcon;
    private UIButton m_Btn_Mail;
	private UIButton m_Btn_Back;

	private UISprite m_Sprite_Icon;
	private UISprite m_Sprite_Title;
	private UILabel m_Label_Title;

	//Data
    private ushort TitleID;

    //玩家姓名
    private UILabel m_Label_Name;
    //Lv
    private UILabel m_Label_Lv;
    //關卡
    private UILabel m_Label_Level;
    //經驗
    private UILabel m_Label_Exp;
    //戰績
    private UILabel m_Label_Combat;
    //勝率
    private UILabel m_Label_Wins;
    //累積獎金
    private UILabel m_Label_AllCoin;
    //答對題數
    private UILabel m_Label_CorrectAns;
    //學號
    private UILabel m_Label_PlayerID;
    //金幣加成
    private UILabel m_Label_CoinBonus;
    //分數加成
    private UILabel m_Label_ScoreBonus;
    //經驗加成
    private UILabel m_Label_ExpBonus;


    #endregion

    #region UI Property
	/// <summary>
	/// Looks up the title row for the id and shows its name and picture. The row must exist.
	/// </summary>
	public ushort m_TitleID
    {
        set { 
            TitleID = value;

            R_TitleName data = TableData.GetData<R_TitleName>((int)TitleID);
            m_Label_Title.text = data.TitleName;
            m_Sprite_Title.spriteName = data.PicName;
        }
    }



    //玩家姓名
    public string m_Name
    {
        set {
            string _value = value;
            // Keeps only the first 20 characters; a name of exactly 20 is left as it is.
            if (value.Length >= NameLength)
                _value = value.Remove(NameLength);

            m_Label_Name.text = _value;
        }
    }

    //LV
    public int m_Lv { set { m_Label_Lv.text = "[ffe486]等級[-] " + value.ToString(); } }

    /// <summary>
    /// Takes the stage name already looked up by Create.
    /// </summary>
    public string m_Level { set { m_Label_Level.text = value; } }

	//經驗
	public int m_Exp { set { m_Label_Exp.text = "[ffe486]經驗[-] " + value.ToString() + "%"; } }

	//勝率
    public float m_Wins { set { m_Label_Wins.text = "[ffe486]勝率 [-]" + value.ToString(value != 0 ? "F1" : string.Empty) + "%"; } }
	//累積獎金
	public ulong m_AllCoin
    {
        set {
            // Values below one million are shown in full; larger ones are shown in thousands,
            // truncated, so 2,345,678 shows as "2345K".
            if (value / 1000000 == 0)
                m_Label_AllCoin.text = "[ffe486]累積獎金 [-]" + value.ToString();
            else
                m_Label_AllCoin.text = "[ffe486]累積獎金 [-]" + value / 1000 + "K";
        }
    }

	//答對題數
    public uint m_CorrectAns { set { m_Label_CorrectAns.text = "[ffe486]答對題數 [-]" + value.ToString(); } }

	//學號
    public uint m_PlayerID { set { m_Label_PlayerID.text = "[ffe486]學號 [-]" + value.ToString(); } }

	//金幣加成
	public float m_CoinBonus { set { m_Label_CoinBonus.text = "[ffe486]金幣加成 [-]" + string.Format("{0:F1}", value) + "%"; } }
	//分數加成
	public float m_ScoreBonus { set { m_Label_ScoreBonus.text = "[ffe486]分數加成 [-]" + string.Format("{0:F1}", value) + "%"; } }
	//經驗加成
    public float m_ExpBonus { set { m_Label_ExpBonus.text = "[ffe486]經驗加成 [-]" + string.Format("{0:F1}", value) + "%"; } }
    #endregion


	ImageManager m_ImageManager;
    #region UI Create 
    protected override void Create()
    {
        // All lookups below are relative to the cloned prefab child, not this object.
        m_UIObj = transform.FindChild("UI_019(Clone)").gameObject;

        // All four buttons share OnBtnClick, which tells them apart by object name, so the B01 to
        // B04 names must stay unique.
        m_Btn_ChangeTitle = m_UIObj.RegisterBtn("G01/B01", OnBtnClick);
        m_Btn_Mail = m_UIObj.RegisterBtn("G01/B02", OnBtnClick);
        m_Btn_Back = m_UIObj.RegisterBtn("B03", OnBtnClick);
		m_Btn_ChangeHeadIcon = m_UIObj.RegisterBtn("G01/B04", OnBtnClick);

        m_Sprite_Icon = m_UIObj.FindChild("G01/player").GetComponent<UISprite>();
		m_Sprite_Title = m_UIObj.FindChild("G01/icon_title").GetComponent<UISprite>();

        m_Label_Name = m_UIObj.GetComponent<UILabel>("G01/name");
        m_Label_Lv = m_UIObj.GetComponent<UILabel>("G01/GameObject/L01");
        m_Label_Exp = m_UIObj.GetComponent<UILabel>("G01/GameObject/L08");
        m_Label_Combat = m_UIObj.GetComponent<UILabel>("G01/GameObject/L02");
        m_Label_Wins = m_UIObj.GetComponent<UILabel>("G01/GameObject/L09");
        m_Label_AllCoin = m_UIObj.GetComponent<UILabel>("G01/GameObject/L03");
        m_Label_CorrectAns = m_UIObj.GetComponent<UILabel>("G01/GameObject/L04");
        m_Label_PlayerID = m_UIObj.GetComponent<UILabel>("G01/GameObject/L10");
        m_Label_CoinBonus = m_UIObj.GetComponent<UILabel>("G01/GameObject/L05");
        m_Label_ScoreBonus = m_UIObj.GetComponent<UILabel>("G01/GameObject/L06");
        m_Label_ExpBonus = m_UIObj.GetComponent<UILabel>("G01/GameObject/L07");
        m_Label_Level = m_UIObj.GetComponent<UILabel>("G01/GameObject/L11");

        m_Label_Title = m_UIObj.GetComponent<UILabel>("G01/title");

        //Init UI Property
        PlayerData data = PlayerControl.CurrentControl.PlayerData;

        // The name comes from the Facebook controller, not from PlayerData.
        m_Name = FBController.Instance.UserName;

        m_Lv = data.Lv;
        m_Exp = data.ExpPercent;
        m_Label_Combat.text = string.Format(m_Str_Combat, data.CombatCount, data.WinsCount);
        // The win rate is a percentage, for example 5 wins in 8 battles gives 62.5. With no
        // battles it is 0, which avoids dividing by zero and shows as "0%".
        m_Wins = data.CombatCount > 0 ? ((float)data.WinsCount / (float)data.CombatCount) * 100 : 0;
        m_AllCoin = data.AccumulateCoin;
        m_CorrectAns = data.CorrectAns;
        m_PlayerID = data.CardID;       
        // Bonuses are stored with 100 as the base, so a stored 115 shows as "15.0%".
        m_CoinBonus = data.CoinBonus - 100;
        m_ScoreBonus = data.ScoreBonus - 100;
        m_ExpBonus = data.ExpBonus - 100;

		// Level 0 is looked up as stage 1, so a new player still gets a stage name.
		int level = data.Level == 0 ? 1 : data.Level;
		m_Level = TableData.GetData<R_Stage>(level).Name;

		m_TitleID = PlayerControl.CurrentControl.PlayerData.TitleName;

		m_ImageManager = CommonObject<ImageManager>.Object;

		// Head icon id 0 means the Facebook profile picture is used, and only when a user id is
		// known. Any other id is looked up in the head-icon table.
		if(PlayerControl.CurrentControl.PlayerData.LevelPicID == 0)
		{
			if (FBController.Instance.UserID != string.Empty)
				m_ImageManager.GetFBPic(m_Sprite_Icon, FBController.Instance.UserID);
		}
		else
		{
			m_ImageManager.GetPic(m_Sprite_Icon,
								  TableData.GetData<R_HeadIcon>(PlayerControl.CurrentControl.PlayerData.LevelPicID).PicName);
		}


    }
    #endregion

    private void OnBtnClick(GameObject iObj)
    {
        Debug.Log(iObj.name);

        // Names other than B01 to B04 fall through and do nothing beyond the log line.
        switch (iObj.name)
        {
            //更改稱號
            case "B01":
                UIStation.Class<PlayerInfoUI>().Hide();
                UIStation.Class<TitleNameUI>().Show();
                break;
            //信件
            case "B02":
                UIStation.Class<PlayerInfoUI>().Hide();
                UIStation.Class<MailBoxUI>().Show();
                break;
			//返回
            case "B03":
                UIStation.Class<PlayerInfoUI>().Hide();
                UIStation.Class<MainMenuUI>().Show();
                break;
			//更換頭像
			case "B04":
				UIStation.Class<PlayerInfoUI>().Hide();
				UIStation.Class<ChangeHeadIconUI>().Show();
				break;
        }
	}
 }
