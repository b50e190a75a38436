using System.Runtime.InteropServices;


/// <summary>
/// (無ID)卡片【戰力】影響效果資料庫<br/>
/// <br/>
/// >> 卡冊效果<br/>
/// [種類]【效果對象】【效果】    --> 【效果屬性】<br/>
/// ------------------------------<br/>
/// [01] 戰力    【戰力數值】  --> 戰力<br/>
/// [02] 戰力    【戰力加成】  --> 戰力%<br/>
/// [03] 戰力    【全屬性%】   --> 戰力%<br/>
/// [04] 戰力    【收集%】     --> 戰力%(收集率 * 10000 * 系數)<br/>
/// [05] 戰力    【稀有度%】   --> 戰力%<br/>
/// [06] 大勇    【戰力數值】  --> 戰力對大勇<br/>
/// [07] 大勇    【戰力加成】  --> 戰力%對大勇<br/>
/// [08] 大勇    【全屬性%】   --> 戰力%對大勇<br/>
/// [09] 小勇    【戰力數值】  --> 戰力對小勇<br/>
/// [10] 小勇    【戰力加成】  --> 戰力%對小勇<br/>
/// [11] 小勇    【全屬性%】   --> 戰力%對小勇<br/>
/// [12] 技巧    【戰力數值】  --> 戰力對技巧<br/>
/// [13] 技巧    【戰力加成】  --> 戰力%對技巧<br/>
/// [14] 技巧    【全屬性%】   --> 戰力%對技巧<br/>
/// [15] 防禦    【戰力數值】  --> 戰力對防禦<br/>
/// [16] 防禦    【戰力加成】  --> 戰力%對防禦<br/>
/// [17] 防禦    【全屬性%】   --> 戰力%對防禦<br/>
/// [18] 戰力    【戰力%】     --> 戰力%(最終戰力 * 系數)<br/>
/// </summary>
public class R_CardCollectEffect
{
	public byte ID;
	public ushort Amount;
	public byte EffectKind;
	public ushort EffectVaule;
	/// <summary>
	/// The marshalled layout reserves a fixed 100 characters for this text.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Description;
}




public class R_CardCollect
{
	public ushort ID;            // 圖鑑 ID
	public byte Rarity;            // 圖鑑 等級
	public ushort CardID;        // 圖鑑代應卡片 ID
	public ushort CardSign;        // 圖鑑代應卡片永標 ID
	public ushort CardNewSign;    // 圖鑑代應得到該卡片後給予的永標
}



/// <summary>
/// 聯盟獎勵發送項目
/// 該項目對每一種獎勵分成最多6項獎品的發送<br/>
/// <br/>
/// 1.枚舉類型：GiftKind<br/>
/// 項目索引[GiftKind]<br/>
/// 0 = 沒有任何贈品---(不予發送)<br/>
/// 1 = 發送金幣贈與---(Amount：金額amount)<br/>
/// 2 = 發送砂石贈品---(Amount：砂石amount)<br/>
/// 3 = 發送Stage經驗---(Amount：經驗值amount)<br/>
/// 4 = 發送永久標記(Pk1)---(Amount：指定Pk1的位置)<br/>
/// 5 = 發送永久標記(Pk2)---(Amount：指定Pk2的位置)<br/>
/// <br/>
/// 2.發送的贈品<br/>
/// Amount：指定為數量。<br/>
/// </summary>
public class AllianceRewardItem
{
	/// <summary>
	/// Reward kind, using the values 0 to 5 listed above. Kind 0 is not sent.
	/// </summary>
	public ushort King;    // 贈與類別
	/// <summary>
	/// For kinds 4 and 5 this is the position of a permanent sign rather than a quantity.
	/// </summary>
	public uint Amount;    // 贈與數量
}


public class R_AllianceReward
{
	public byte ID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string RewardName;
	/// <summary>
	/// Exactly six reward slots. The elements start as null until they are filled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
	public AllianceRewardItem[] RewardItem = new AllianceRewardItem[6];
}



public class R_Lv
{
	public ushort Lv;                // 等級
	public uint Exp;                // 此等級升下一等級時經驗需求
	public byte FriendNum;            // 最高好友值
	/// <summary>
	/// One point of this requirement corresponds to one lead-character card.
	/// </summary>
	public uint CardExp;            // 此等級升下一等級時卡片需求(每點為1塊男主角)
	public byte Strength;            // 此等級升下一等級時獎勵體力值
}



/// <summary>
/// 卡片種類<br/>
/// <br/>
/// >> 屬性類別Type<br/>
/// 0 = 人選圖樣分類：[Other][Power][Technique][Defense][Total]<br/>
/// <br/>
/// >> 4派系分類<br/>
/// 0 = 萌<br/>
/// 1 = 甜<br/>
/// 2 = 涼<br/>
/// 3 = 帥<br/>
/// <br/>
/// >> 卡片屬性種類:<br/>
/// 0 = 武將<br/>
/// 1 = 機兵<br/>
/// </summary>
public class R_Card
{
	public ushort ID;        // 卡片ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string Name;    // 人選名稱

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string HeadPic;    // 人選頭像

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string RolePic;    // 人選圖樣

	public ushort Group;    // 人選種族群
	public byte Rarity;    // 稀有度
	public byte Rank;            // 軍階
	/// <summary>
	/// Faction, using the four values listed above.
	/// </summary>
	public byte Kingdom;            // 0 = 涼[Cool]
	public byte Stance;    // 站立的位置
	/// <summary>
	/// A value of 0 means no time limit.
	/// </summary>
	public byte Period;    // 期限 0 = 不限
	public byte Develop;    // 主要發育系統
	public ushort LeaderSkillID;    // 隊長技能
	public ushort EvolutionID;        // 包含進化前卡片 ID


	public ushort ExpBasic;    // 人選經驗基礎
	public ushort SilverBasic;    // 人選銀銅幣基礎


	public byte SurmountTimes;        // 該圖特技化超過他原本最高等級之後給他的加成 
	public ushort PowerBasic;        // 人選戰力基礎
	public byte PowerLvGrow;                        // 戰力等級成長值
	public byte PowerAdvGrow;                        // 戰力進化成長值
	public ushort TechnicBasic;        // 人選技巧基礎
	public byte TechnicLvGrow;                        // 技巧等級成長值
	public byte TechnicAdvGrow;                        // 技巧進化成長值
	public ushort DefendBasic;        // 人選防禦基礎
	public byte DefendLvGrow;                        // 防禦等級成長值
	public byte DefendAdvGrow;                        // 防禦進化成長值

	public ushort SignID;    // 圖鑑永久標記
	/// <summary>
	/// Exactly three skill slots, matched by position with SkillLv in R_CardItem.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public ushort[] SkillID = new ushort[3];    // 三個人選技能ID
	/// <summary>
	/// Up to four connected card IDs, in fixed slots.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public ushort[] POWERConnection = new ushort[4];    // 最高四個人選的連線ID

}



/// <summary>
/// TSkillType
/// </summary>
public class TSkillType
{
	public ushort id = 0;            // 技能ID
	public byte Lv = 0;            // 該技能等級

	public TSkillType()
	{
	}
	public TSkillType(ushort _id, byte _Lv)
	{
		id = _id;
		Lv = _Lv;
	}
}




/// <summary>
/// 擁有人選的資料項目
/// </summary>
public class R_CardItem
{
	public ushort CardID;	// 卡片ID

	public byte Lv;		// 卡片等級
	public uint Exp;		// 卡片經驗

	public byte Rank;		// 軍階
	public byte TemperStatus;	// 該卡打造的狀態
	public byte RaiseNum;	// 已培訓次數
	public uint CardListN;	// 圖鑑 N 值
	public byte Status;		// 該卡片狀態

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public ushort[] Attr = new ushort[3];	// 戰中中的屬性 1, 2, 3[Power][Tech][Defe]

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public TSkillType[] SkillLv =	// 該卡片三個技能的效果值
		new TSkillType[3] {
	     new TSkillType(),
	     new TSkillType(),
	     new TSkillType()};

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] RaceRecord = new ushort[5];	// 該卡片出場征訊的菜市場出場紀錄

	public R_CardItem Clone()
	{
		// MemberwiseClone is a shallow copy. The Attr, SkillLv and RaceRecord arrays are shared
		// with the original, so editing them in the clone also changes the source.
		return (this.MemberwiseClone() as R_CardItem);
	}
}



/// <summary>
/// 卡片進化資料庫
/// </summary>
public class R_CardEvolution
{
	public ushort ID;    // 卡片進化 ID
	/// <summary>
	/// Each evolution combination is a fixed set of five card IDs. These arrays stay null until
	/// they are filled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card1;            // 第一種進化組合
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card2;            // 第二種進化組合
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card3;            // 第三種進化組合
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card4;            // 第四種進化組合
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card5;            // 第五種進化組合
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] Card6;			// 第六種進化組合
}
