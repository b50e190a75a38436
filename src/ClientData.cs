/*
 * Plain data records for scene rules, NPC display settings, buff states, shop entries, tips, VIP
 * tiers and similar tables, plus three small helpers. The records hold only public fields. Their
 * MarshalAs attributes fix how many characters or slots a string or array field takes when the
 * object is marshaled to or from unmanaged memory. IAS turns a weapon kind into an attack-speed
 * value, AttributeCoefficient holds stat scaling constants, and ServerDynamicMark keeps a
 * per-instance table of numbered marks. The types share no state and need no call order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using BYTE = System.Byte;
using WORD = System.UInt16;
using DWORD = System.UInt32;

/// <summary>
/// Pairs an object number with its group number and a rectangle from (StartX, StartY) to (EndX,
/// EndY); nothing here orders the corners, so StartX &lt;= EndX is not guaranteed by this type.
/// </summary>
public class DynamicOB
{
	public BYTE ID;             //物件編號
	public BYTE GroupID;        //群組物件編號
	public int FloorID;         //填0
	public int StartX;          //影響範圍 起始x
	public int StartY;          //影響範圍 起始y
	public int EndX;            //影響範圍 結束x
	public int EndY;            //影響範圍 結束y
}

/// <summary>
/// Uses the same corner pair as DynamicOB's range but has no identifier, so one area is told apart
/// from another only by its coordinates.
/// </summary>
public class JumpAreaInfo
{
	public int StartX;
	public int StartY;
	public int EndX;
	public int EndY;
}

/// <summary>
/// Most switches here are bytes rather than bool, so each can hold 0-255 and the reading code
/// decides which values count as on; the text and array fields stay null until assigned.
/// </summary>
public class SceneLimitData
{
	public ushort sceneID;
	/// <summary>
	/// SizeConst is the buffer length in characters when marshaled, so a longer name cannot be kept
	/// whole; the same holds for every ByValTStr field in this file.
	/// </summary>
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 15)]
	public string sceneName;
	public byte sceneKind;
	public byte sceneKindHint;
	public byte featureKind;
	public byte canSell;		
	public byte party;
	public byte useMount;				
	/// <summary>
	/// ByValArray makes each array an inline block of fixed length when marshaled: 5 item kinds,
	/// then 10 each of item IDs, skill kinds and skill IDs.
	/// </summary>
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 5)]
	public byte[] limitItemKind;
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 10)]
	public ushort[] limitItemID;
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 10)]
	public byte[] limitSkillKind;
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 10)]
	public ushort[] limitSkillID;
	public ushort someThing;
	public ushort originSceneID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string mapName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string  middleMapTextureName;
	public ushort middleMapTextureWidth;
	public ushort middleMapTextureHeight;
	public ushort sceneWidth;
	public ushort sceneHeight;
	public byte showMiniMap;
	public byte showMiddleMap;
	public byte showWorldMap;
	public byte showLODSuite;			
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string musicName1;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string musicName2;
	public byte cameraEffect;
	public byte needMainTrigger;
	public byte needCollideWhenFly;
	public byte showPet;
	public byte joinActivity;
	public byte transInto;
	public byte transOut;			
	public byte canUseAutomation;						
	public byte diePunish;
	public byte openBagOrBank;
	public byte duel;
	public byte pk;										
	public byte playerShowMode;
	public byte makeFriendQuery;
	public byte achievementCheck ;
	public byte multiScenes;
	public byte normalAttack;
	public byte fixed5000HP;
	public byte consumeTrainingTime;
	public byte canFly;
	public ushort flyMaxHeight;
	public byte backLightLineEffect;		
	public ushort teleportMark;
	public byte needLoadMap;
	public byte duelGroup;				
	public byte CountPK;
}

/// <summary>
/// The partition counts are bytes, so a scene can have at most 255 partitions; the two scene ids
/// are ushort, like sceneID in SceneLimitData.
/// </summary>
public class PartitionData
{
	public ushort SceneID;
	public byte TotalPartitionNum;
	public byte PartitionNo;
	public ushort OriginalPartitionSceneID;
}

/// <summary>
/// Per-NPC record that mixes unsigned ids with signed short offsets; FocusDistance, FocusHeight,
/// FocusRL, the Speak fields, SpeakDegree and ColliderOffset are the ones that can go negative
/// (-32768 to 32767).
/// </summary>
public class RNPCClinetData
{
	public ushort aID;
	public ushort Motion;
	public ushort Man_Looks;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 8)]
	public string 	a3D_Model;	
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 1)]
	public char 	material;
	public ushort	a3D_Special;
	public ushort 	NameIndex;
	public byte 	Level;
	public byte  	FiveStar;
	public ushort 	NPCRange;				
	public byte  	TriNpcHeight;
	public short 	FocusDistance;			
	public short 	FocusHeight;			
	public short 	FocusRL;
	public byte  	Motion_1;				//被打擊動作
	
	public byte  	Motion_2;				//死亡動作
	public byte  	Motion_3;				//NPC戰鬥動作
	public byte  	Landform;
	public byte  	IdleShowWeapon;			//IdleShowWeapon是表示待機時顯示裝備
	public byte  	FightMode;				//FightMode是表示群組攻擊時人怪會去站的地方
	public ushort	ChgNpcBody;				//會被變成的怪物
	public ushort  	ChgBodyAct;				//會被變成的怪物執行下列動作
	public byte  	NpcKind;
	public byte  	HitLight1;				//被打擊的motion不亮，只用在NpcKind=13 的NPC，打中3D模不亮，活動結束後會執行設定值。1亮燈。0不亮燈。
	public byte  	MachineFight;			//機關砲
	public byte 	HitLight2;
	public byte 	HitLight3;
	public byte 	GoodsRules;				//0 idle 1 gohome 2 back
	public byte 	NpcRank;
	public short 	SpeakDistance;
	public short 	SpeakRL;
	public short 	SpeakTB;
	public ushort 	SpecialSkill_1;
	public ushort 	SpecialSkill_2;
	public ushort 	SpecialSkill_3;
	public short 	SpeakDegree;			//NPC對話時面向的角度
	public byte		Fly;
	public short 	ColliderOffset;
	public byte 	PlayerLook;
	
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	ContinuedParticle; 
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 6)]
	public ushort[] FollowNPCs; 
	public byte		ChangeEffect;		//顯示模型換裝特效 用在 NPCKind = 22~24
	public byte		WalkSpeed;			//NPC行走速度 沒配置則預設1.2 float值 ＊6
	public byte		RunSpeed;			//NPC跑步速度 沒配置則預設2.2 float值 ＊6
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	HideParticle;		//NPC消失後會出現的特效
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 20)]
	public string	HideSound;			//NPC消失後會出現的特效音效
	public byte		CanResistStatus;	//可以抵抗任意狀態 0：可以 1：不可以	
	public byte 	ResistStatusRate;	//抵抗任意狀態機率
}

public class R_Goldleaf
{
	public ushort ID;
	public byte CostType;
	public ushort Price;
	public byte Kind;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Name;
}

/// <summary>
/// Attribute carrying one string, set once by the constructor and exposed read-only through Value.
/// It has no AttributeUsage of its own, so the C# defaults apply: it may go on any target, only
/// once per target, and is inherited by derived classes.
/// </summary>
public class StringValue : System.Attribute
{
	private string _value;
	
	public StringValue(string value)
	{
		_value = value;
	}
	
	public string Value {
		get { return _value; }
	}
}

//---------------------------------------------------------------------------------------------
public class GroupsFunctionButtonData
{
	public BYTE Type;
	public BYTE Active;
	public BYTE Sequence;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 12)]
	public string Name;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 30)]
	public string HintText;
	public WORD LimitLevel;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 350)]
	public string Description;
	public DWORD EventID;
}

//---------------------------------------------------------------------------------------------
public class TipData
{
	public WORD Index;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 15)]
	public string Title;
	public BYTE NoviceMark;
	public BYTE TriggerLevel;
	/// <summary>
	/// Trigger conditions come in pairs: each TriggerDMark has its DMarkStep and each
	/// TriggerPermiMark has its RequirePermiMark, with two pairs of each kind.
	/// </summary>
	public WORD TriggerDMark1;
	public WORD DMarkStep1;
	public WORD TriggerDMark2;
	public WORD DMarkStep2;
	public WORD TriggerPermiMark1;
	public WORD RequirePermiMark1;
	public WORD TriggerPermiMark2;
	public WORD RequirePermiMark2;
	public WORD TriggerFormID;
	public BYTE SpecialCondition;
	public BYTE IsEndEvent;
	public WORD ReceiveDMark;
	public WORD ReceiveStep;
	public BYTE Type;
	public BYTE MarkComponentID;
	public BYTE ArrowDirection;
	public BYTE Highlight;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 100)]
	public string TextContent;
	public BYTE ShowMoreTip;
	public WORD MoreTipDMark;	
	public WORD MoreTipStep;		
	public BYTE ShowAlertMsg;			
	/// <summary>
	/// SceneID here is one byte (0-255). That is narrower than the ushort scene ids in
	/// SceneLimitData and PartitionData, so a larger id cannot be stored.
	/// </summary>
	public BYTE SceneID;
	public BYTE AutoHideTime;
}

public class Wogon2
{
	public ushort ID;
	public byte FormatID;
	public ushort A;							
	public ushort B;
	public ushort C;
	public ushort D;
}

public class StateData
{
	public ushort ID;							
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 21)]
	public string Name;							
	public byte Good;							
	public byte Kind;							
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string IconName;						
	public byte Cancel;
	public byte SendToOthers;			
	public byte GroupID;					
	public byte SameID;				
	public byte NoSameID;				
	public ushort BuffValueDataIndex;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 50)]						
	public string Hint;
	public byte AnimationID;			
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string ParticleName;			
	public byte ParticlePosition;
	public byte ParticleMode;
	public byte ParticleKind;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string WeaponParticleName;	
	public byte HitParticle;				
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string DOTName;			
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 30)]
	public string SoundName;				
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 10)]
	public string RangeDOTParticleName;	
	public byte ItemState;
	public byte CanMove;					
}

public class StateValueData
{
	public ushort ID;
	public ushort HitRateID;
	public ushort EffectDurationID;
	public ushort MinBuffDurationID;
	public ushort DurationID;
	public byte AttrKind;
	public ushort PhysicBonusRate;
	public ushort MagicBonusRate;
	public ushort HealBonusRate;
	public ushort DamageValueID;
	public ushort HealValueID;
	public ushort EffectRateID;
	
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 3)]
	public byte[] Effect;	
	[MarshalAs (UnmanagedType.ByValArray, SizeConst = 3)]
	public ushort[] EffectValue = new ushort[3];		
}

public class VipItem  
{
	public byte Order;
	/// <summary>
	/// Stored is a UInt32 (up to 4294967295), wider than the ushort item fields beside it.
	/// </summary>
	public UInt32 Stored;		
	public ushort ItemID;		
	public ushort ItemNum;	        
}

public class VipClass
{
	public byte LV;				
	public UInt32 Stored;			
	public ushort Permanently;	
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string Context;		
	public byte VipTroopsNum;	
}

public class CarbonCopy
{
	public byte Idx;							
	public ushort	Number;						
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 40)]
	public string Name;							
	public byte Difficulty;						
	public ushort Intensity;						
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 255)]
	public string CCExplain;					
	public uint EventID;							
	public ushort RequiredLevel;					
	public byte RequiredNumber;					
	public ushort Dyna_MarkID_1;					
	public ushort Step_1;							
	public ushort Dyna_MarkID_2;					
	public ushort Step_2;						
	public ushort Perm_MarkID;					
	public ushort RequiredSilver;
}

public class SceneTreasure
{
	public uint idx;
	public ushort CurrSceneID;						
	public ushort OrigSceneID;						
	public ushort TreasureID;						
}

public class WaterPurchase  
{
	public ushort idx;						
	public ushort RoleLv;				
	public ushort RedConsumption;
	public uint RedTotalAmount;
	public ushort RedPropsID;
	public ushort RedPurchaseID;
	public ushort BlueConsumption;
	public uint BlueTotalAmount;
	public ushort BluePropsID;
	public ushort BluePurchaseID;
}

/// <summary>
/// Attack-speed values per weapon kind; Empty is the value returned when no weapon kind matches.
/// </summary>
public static class IAS
{
	// Initial Attack Speed (IAS) [attack/秒] :1.15 attack/秒
	
	public const int Empty = 60;	
	public const int Sword_and_Shield = 45;
	public const int Great_Sword = 35;
	public const int Dual_Dagger = 55;
	public const int Twin_Guns = 50;
	public const int Bow = 48;
	public const int Magic_Instrument = 42;
	public const int Metal_Cestus = 48;
	public const int Staff = 40;
	public const int Machine = 40;
	
	/// <summary>
	/// Takes a raw item-kind number and returns Empty (60) unless the number is a defined
	/// WeaponType value, in which case the enum overload decides. For example, an itemKind with no
	/// WeaponType member gives 60.
	/// </summary>
	public static int GetWeaponIAS(ushort itemKind)
	{
		int ias = Empty;
		// The check is needed because casting a number to an enum succeeds even when no member has
		// that value.
		if(System.Enum.IsDefined(typeof(WeaponType),itemKind))
		{
			ias = GetWeaponIAS((WeaponType)itemKind);
        }
		return ias;
	}
	
	public static int GetWeaponIAS(WeaponType wType)
	{
		int ias = Empty;
		// WeaponType values with no case here keep the starting Empty. For example, WeaponType.Bow
		// returns 48, and any value without a case returns 60.
		switch(wType)
		{
		case WeaponType.Sword_and_Shield : ias = Sword_and_Shield; break;
		case WeaponType.Great_Sword : ias = Great_Sword; break;
		case WeaponType.Dual_Dagger : ias = Dual_Dagger; break;
		case WeaponType.Twin_Guns : ias = Twin_Guns; break;
		case WeaponType.Bow : ias = Bow; break;
		case WeaponType.Magic_Instrument : ias = Magic_Instrument; break;
		case WeaponType.Metal_Cestus : ias = Metal_Cestus; break;
		case WeaponType.Staff : ias = Staff; break;
		case WeaponType.Machine : ias = Machine; break;
		}
		return ias;
	}
}	
	
public static class AttributeCoefficient
{
	public const float HP_REG = 25.0f;
	public const float MP_REG = 10.0f;
	public const float HP_POT = 10000.0f;
	public const float MP_POT = 10000.0f;
	public const float MOV_SPEED = 8.0f;
	public const float PHYCRI_PER_LV = 10.0f;
	public const float MAGCRI_PER_LV = 10.0f;
	public const float CRIT_RES_PER_LV = 10.0f;
	public const float ATKPOW_PER_POWER = 2.0f;
	public const float BLOCK_PER_POWER = 0.1f;
	public const float ATKPOW_PER_QUICK = 1.0f;
	public const float PHYCRI_PER_QUICK = 0.2f;
	public const float FLEE_PER_QUICK = 0.2f;
	public const float HP_PER_BONE = 5.0f;
	public const float PARRY_PER_BONE = 0.2f;
	public const float MP_PER_WISDOM = 2.0f;
	public const float MAGPOW_PER_WISDOM = 2.0f;
	public const float MAGCRI_PER_WISDOM = 0.2f;
	public const float HEALPOW_PER_WISDOM = 2.0f;
	public const float MAGPOW_PER_SPIRIT = 1.0f;
	public const float CRIT_RES_PER_SPIRIT = 0.1f;
	public const float HP_REG_PER_SPIRIT = 1.0f;
	public const float MP_REG_PER_SPIRIT = 0.2f;
	public const float GODARTIFACT_BONUS = 10.0f;
	/// <summary>
	/// The array has 21 entries indexed from 0: index 0 gives 0, 1-4 give 50, 5-7 give 100, 8-9
	/// give 150 and 10-20 give 200. readonly only stops the array itself being replaced, so its
	/// elements can still be changed. An index above 20 throws IndexOutOfRangeException.
	/// </summary>
	public static readonly float[] VIP_LUK_BONUS = new float[]
	{
		0.0f,
		50.0f,  50.0f,  50.0f,  50.0f,
		100.0f, 100.0f, 100.0f, 150.0f,
		150.0f, 200.0f, 200.0f, 200.0f,
		200.0f, 200.0f, 200.0f, 200.0f,
		200.0f, 200.0f, 200.0f, 200.0f,
	};
}

public class Shop_Hang
{
	public byte HangID;
	public byte ShopTabID;
	public byte HangType;
    /// <summary>
    /// Start and end dates are split into a ushort year and a byte month and day, with no combined
    /// date, so two dates compare by year, then month, then day.
    /// </summary>
    public ushort Start_Y;
	public byte Start_M;
	public byte Start_D;
    public ushort End_Y;
	public byte End_M;
    public byte End_D;
	public ushort DCBookMarkID;
	public byte HangKind;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string TimeHint;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string HangContent;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string HangWebSite;
	
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public ushort[] HangItemID;
}

public class Shop_Item
{
	public ushort ID;
	public ushort ItemID;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string ItemName;
	
	public byte CostType;		
	public byte TabID;
	
	public byte Limited;
	public byte Special;
	
	public ushort Amount;		
	/// <summary>
	/// Price is a DWORD (up to 4294967295) while DPrice is a ushort, so DPrice cannot hold a value
	/// above 65535.
	/// </summary>
	public DWORD Price;	
	public ushort DPrice;				
	public byte BorderStyle;	
	
	public ushort MinDiscount;
	public DWORD OriginalPrice;	
	
	public byte NewItem;		
	public byte TailItem;		
	
	public byte ItemState;		
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 660)]
	public string Hint;		
	
	public ushort minLv;		
	public ushort maxLv;		
	public byte DiscountNum;
	public ushort DisplayID;
	
	/// <summary>
	/// On-sale and off-sale moments are kept as separate year, month, day and hour fields, with the
	/// year as ushort and the rest as bytes.
	/// </summary>
	public ushort OnSale_Y;		
	public byte OnSale_M;		
	public byte OnSale_D;		
	public byte OnSale_H;		
	public ushort OffSale_Y;	
	
	public byte OffSale_M;		
	public byte OffSale_D;		
	public byte OffSale_H;		
	public byte VIPLV;
	
	/// <summary>
	/// Starts both strings as empty instead of null, so a fresh item can be shown or compared
	/// without a null check; every other field keeps its default of zero.
	/// </summary>
	public Shop_Item()
	{
		ItemName = string.Empty;
		Hint = string.Empty;
	}
}

public class Shop_Rare
{
	public ushort ItemID;
	public ushort Amount;
}

public class BidCat
{
	public byte Index;		// [14.0] : 03結算.04公布欄
	public byte MainMenu;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string MainNmae;
	
	public byte SubMenu;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string SubNmae;
}

public class Auction
{
	public byte Index;
	public ushort SellProb;
	public ushort BuyProb;
}

public class ShaderInfo
{
	/// <summary>
	/// Unlike the other records, this one holds live Unity objects (a Shader reference and a Color)
	/// and carries no marshaling sizes.
	/// </summary>
	public UnityEngine.Shader shader;
	public float value1;
	public float value2;
	public float value3;
	public UnityEngine.Color color;
}
public class NPCSkillName
{
	public ushort NPCID;
	public ushort SkillID;
	[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 14)]
	public string SkillName;
}

/// <summary>
/// In-memory table of ushort values keyed by ushort index; each instance starts empty and keeps its
/// own table.
/// </summary>
public class ServerDynamicMark
{
	public const int SIGNIN_NUM_DMARKID = 271;
	Dictionary<ushort, ushort> DynamicMark = new Dictionary<ushort, ushort>();
	
	internal ushort GetDynamicMark(ushort iIndex)
	{
		// A key that was never set reads as 0, so an unset mark and one set to 0 look the same to
		// callers.
		return DynamicMark.ContainsKey(iIndex) ? DynamicMark[iIndex] : (ushort)0;
	}
	
	internal void SetDynamicMark(ushort iIndex, ushort iValue)
	{
		// Dictionary.Add throws on an existing key, so this check sends existing keys to the
		// indexer instead; setting the same index twice keeps the last value.
		if (DynamicMark.ContainsKey(iIndex) == true)
		{
			DynamicMark[iIndex] = iValue;
		}
		else
		{
			DynamicMark.Add(iIndex, iValue);
		}
	}
}
