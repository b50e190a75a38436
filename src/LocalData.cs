using System.Runtime.InteropServices;



/// <summary>
/// the only data structure about all Stage info
/// </summary>
public class R_Stage
{
	public ushort ID;		// 消除關卡ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
	public string Name;    // 關卡名稱
	public bool ExistBoss;    // 該關卡是否會出現[大勇]
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
	public string BossName;        // 該關卡[大勇]的名稱
	public uint EntryFee;        // 參加淨化的費用
	public byte FightSeconds;        // 戰鬥持續的秒數
	public byte FightRounds;        // 戰鬥回合數
	public byte OpenLv;        // 開啟該關卡需要的等級
	public ushort CheckSign;        // 是否滿足該關的條件[永標]
	public ushort CheckNum;    // 是否滿足該關的條件[次數]
	public byte Kind;        // 關卡類別[0:Normal.1:Event]
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string BossIcon;		// 大勇頭像
	public ushort EduIconID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string PlanetIcon;		// 星狀圖示
}



/// <summary>
/// 縣市字串
/// </summary>
public class R_ProvokeTalk
{
	public ushort ID;        // 宣戰字串ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Text;    // 文字
}



public class R_Level
{
	public ushort Lv;            // 等級

    public uint NeedExp;         // 此等級至下一等級需要的經驗
    public byte GiveDiamond;     // 升級到此級會給予的鑽石
    public uint GiveCoin;        // 升級到此級會給予的"超萌卡"

	public ushort LvUPScore;        // 升級到此級會給予的"影響分數"
    public ushort LvUPPocketMoney;  // 升級到此級會給予的"報酬零用橙"

    /// <summary>
    /// Stored multiplied by 1000. A value of 1500 means a factor of 1.5.
    /// </summary>
    public ushort ScoreBonus;       // 取署名一次-影響分數的加成
                                    // ScoreBonus:要"除以"1000

    public ushort PocketMoneyBonus; // (不使用)取署名一次-零用橙的加成
                                      // PocketMoneyBonus:要"除以"1000
}





/// <summary>
/// 商店商品類型
/// </summary>
public class R_ShopItem
{
	public byte ID;			// 種類
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
	public string ItemID;	// 上架apple商品 id
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
	public string ItemName;	// 品項名字
	public ushort NTD;		// 折台幣金額
	public uint Num;		// 數量
	/// <summary>
	/// Values 0, 1 and 3 are used. 2 is not listed.
	/// </summary>
	public byte TipType;	// 小遊戲阻斷(0:無, 1:小錘子, 3:能量)
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string ItemPicName;	// 物品使用圖檔
}



/// <summary>
/// 眾家影嫚稱謂
/// </summary>
public class R_TitleName
{
	public ushort ID;		// 稱號代碼

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
	public string TitleName;	// 稱號名稱

	/// <summary>
	/// The meaning of each value from 0 to 12 is listed below.
	/// </summary>
	public byte UseEffect;	// 稱號種類
	//-------------------------------
	// [Case0](UseEffect = 0) ->救星標記特有(非直接拿取)
	// [Case1](UseEffect = 1) ->一般
	// [Case2](UseEffect = 2) ->救星標記特有(非直接拿取)
	// [Case3](UseEffect = 3) ->救星標記
	// [Case4](UseEffect = 4) ->最強軍團
	// [Case5](UseEffect = 5) ->最長連勝紀錄
	// [Case6](UseEffect = 6) ->第一個購買砂石玩家(全服只有一個, 沒領過的才要發給玩家)
	// [Case7](UseEffect = 7) ->最強聯盟
	// [Case8](UseEffect = 8) ->聯盟滅公會稱號(Server 結算後會發放給所有 Member 一個大廳訊息提示文字為: 為了正義大オ, 恭喜XXX聯盟滅了XXX公會, XXX聯盟就此消失於智太星系)(發放全服, 非直接拿取)
	// [Case9](UseEffect = 9) ->聯盟被滅公會稱號(Server 結算後會發放給所有 Member 一個大廳訊息提示文字為: 為了正義大オ, 恭喜XXX聯盟成功霸佔了XXX公會, XXX公會就此消失於智太星系)(發放全服, 非直接拿取)
	// [Case10](UseEffect=0xA) ->第一個滿慾玩家
	// [Case11](UseEffect=0xB) ->第一個聯盟滿慾
	// [Case12](UseEffect=0xC) ->聯盟總慾望值最高的聯盟
	//-------------------------------

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string PicName;	// 稱號圖片Key值

	public byte Kind;			// 稱號種類
	//-------------------------------
	// [Team0]一般慾望稱號
	// [Team1]男性指標稱號
	// [Team2]女性指標稱號
	//-------------------------------

	public ushort NumFlag;		// 慾望值或聯盟名稱
	public uint AchieveCount;	// 慾望值
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
	public string Content;	// 描述
	public ushort NameFlag;
}




public class R_Skill
{
	public ushort ID;			// 技能ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string Name;		// 技能名字
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
	public string Description;    // 技能描述
	public byte Kind;			// 技能種類		(枚舉類型(ESkill_Kind))
	public ushort Effect;        // 技能功能種類	(枚舉類型(ESkill_Effect))
	public byte Level;			// 技能等級
	public ushort NextLevelID;		// 下一等級技能ID
	public ushort MainID;  // 最高級技能ID
	public byte PlayerLVLimit;	// 學習中繼技需要的玩家等級
	public uint UpgradeNeedCoin;	// 學習該技能需要的"超萌卡"
	public uint UpgradeNeedDiamond;	// 學習該技能需要的"鑽石"
	public uint UpgradeNeedSeconds;	// 學習該技能需要的研發秒數
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string PicName;	// 顯示用技能圖檔名稱
}




/// <summary>
/// 聯賽每一關卡的廣播資料<br/>
/// 每一關卡的遊戲訊息請於該表格中進行編輯。<br/>
/// 編號以ID進行3位數編碼。
/// </summary>
public class R_GKBulletin
{
	public ushort ID;			// 編號
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Content;	// 內容
}




public class R_Company
{
	public byte ID;			// ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Company;    // 公司名字
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Logo;            // 公司 Logo
}



/// <summary>
/// 遊戲的導引說明問答<br/>
/// 不在進行翻拍的題目集合....
/// </summary>
public class R_FightGuideQA
{
	public ushort ID;			//ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
	public string Q;			//問題
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string A;			//選項1
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string B;			//選項2
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string C;			//選項3
	/// <summary>
	/// Answer is 1-based, so 1 selects A, 2 selects B and 3 selects C.
	/// </summary>
	public byte Answer;		//答案(1~3)
	public byte Kind;			//類型(Kind1~6)
}



public class R_HeadIcon
{
	public ushort ID;			// 頭像ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string PicName;	// 頭像圖檔Key名稱

	/// <summary>
	/// 0 means always shown. Values of 6 or more are used as stage IDs, and the icon unlocks once
	/// that stage is cleared.
	/// </summary>
	public byte FlagStageID;			// 旗標是否與副本掛勾(顯示頭像與否) 0:永遠顯示
	//-------------------------------
	// [<=5]	以下使用UI_UserInfo.UserInfo_2
	// [0]		永遠顯示
	//-------------------------------
	// [>6]		大於等於6以當作副本ID使用
	// 添加功能: 若ID<6且等於我已挑戰成功的角色ID則可直接使用
	// 通過該關卡ID後, 頭像則一直存在
}
