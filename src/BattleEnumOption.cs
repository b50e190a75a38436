/*
 * Collects battle and card enums plus a marshalled emotion record for the skill play options. Many
 * enums give Min and Max as aliases of real members, so a loop from Min to Max covers the named
 * range, and names like Min and None compare equal. Some enums also give two names one value, and
 * those names cannot be told apart in a comparison or switch.
 */
using System;

#region 技能系玩法的選項///////////////
/// <summary>
/// Stored as a byte; positions run 0 to 11 with no gaps, and Other is last.
/// </summary>
public enum CardDefendPoint : byte
{
    指定打擊 = 0,
    Pitcher = 1,
    捕手 = 2,
    一壘手 = 3,
    二壘手 = 4,
    三壘手 = 5,
    游擊手 = 6,
    左外野手 = 7,
    中外野手 = 8,
    右外野手 = 9,
    教練 = 10,
    Other = 11,
}

public enum BirthPoint
{
    北部 = 0,
    中部 = 1,
    南部 = 2,
    東部 = 3,
    洋將 = 4,
}

public enum BlockOptionKind
{
    None = 0,
    Block = 1,
    Parry = 2,
    Dodge = 3,
    Critical = 4,
}

/// <summary>
/// Max aliases Gold, so ranks run from 0 to 6 inclusive.
/// </summary>
public enum CardRank : byte
{
    White = 0,
    Green = 1,
    Blue = 2,
    Purple = 3,
    Orange = 4,
    Silver = 5,
    Gold = 6,
    Max = Gold,
}

/// <summary>
/// Each ByValTStr string is marshalled as an inline fixed buffer of SizeConst characters, so the
/// struct's native layout has a fixed size.
/// </summary>
public struct EmotionData
{
    public byte ID;
    //發音順序，中文
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 8)]
    public string OrderCh;
    //發音順序，英文
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 12)]
    public string OrderEng;
    //玩家角色停留動作名稱
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 12)]
    public string ActionName;
    //icon編號
    public byte IconID;
    //表情輸入框提示字
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 10)]
    public string HintStr;
    //戰局中，自己對自己使用此表情時的描述文字
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
    public string MyselfStr;
    //戰局中，自己對其他人使用此表情時的描述文字
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
    public string OthersStr;
    //戰局中，他人對[標記:自己]使用此表情時的描述文字
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
    public string ToTargetMyselfStr;
    //戰局中，表情的動作目標
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
    public string TargetStr;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 60)]
    public string ToTargetOthersStr;

}


/// <summary>
/// Min and None share 0, and Max equals Dark at 6.
/// </summary>
public enum BattleAttrKind {
	Min = 0,
	None = 0,
	Earth = 1,
	Water = 2,
	Fire = 3,
	Wind = 4,

	Light = 5,
	Dark = 6,

	Max = 6,
}

/// <summary>
/// No member is 0, so a default BattleField matches no named field.
/// </summary>
public enum BattleField {
	Min = 1,
	Fight = 1,		//1 戰線
	Support = 2,	//2 補給
	Summon = 3,		//3 召喚
	Max = 3,
}

public enum BattleMaxDistanceType {
	Min = 0,
	MaxDistanceOnly = 0,
	MaxDistanceAndAtkDistance = 1,
	Max = 1,
}

/// <summary>
/// Max equals Ride at 3, so Min to Max covers all four uses.
/// </summary>
public enum BattleSkillUseType {
	Min = 0,
	All = 0,
	InCombat = 1,
	OutCombat = 2,
    Ride = 3,
	Max = 3,
}

/// <summary>
/// Values run from 0 to 19 with no gaps, and Max aliases AntiBack.
/// </summary>
public enum BattleSpecialState {
	Min = 0,
	None = 0,
	Back = 1,
	Down = 2,
	Chase = 3,
	Double = 4,
	StealthLimitedCriticalAndDown = 5,
	RandomClearGoodBuff = 6,
	Triple = 7,
	Quard = 8,
	DownWhenLoseControl = 9,
	DownWhenDizzy = 10,
	CriticalWhenLoseControl = 11,
	CriticalWhenDizzy = 12,
	HitTwice = 13,
	DoubleWhenDizzy = 14,
	DownWhenSlow = 15,
	CriticalWhenShowWeakness = 16,
	OneAndHalfWhenCold = 17,
	StealthLimitedDouble = 18,
	AntiBack = 19,
	Max = 19,
}

/// <summary>
/// Has no Min or Max alias; states run from 0 to 22 with no gaps.
/// </summary>
public enum BattleState {
	None = 0,
	Attack = 1,
	Casting = 2,
	UseSkill = 3,
	CancelCasting = 4,
	CastingDone = 5,
	Back = 6,
	Die = 7,
	DieIdle = 8,
	Revive = 9,
	Charge = 10,
	JumpKill = 11,
	Down = 12,
	Drain = 13,
	Dizzy = 14,
	DownHit = 15,
	GetUp = 16,
	Hit = 17,
	Idle = 18,
	Stop = 19,
	AddState = 20,
	RemoveState = 21,
	CantUseSkill = 22,
}

/// <summary>
/// Starts at 11 with no 18 to 20. MeAndMyPet and NoTargetUse are both 17, and NeedTarget and
/// SomeonePet are both 21.
/// </summary>
public enum BattleTargetKind {
	Min = 11,
	Me = 11,  //對自己
	AllTeamNoPet = 12, //全體隊友
	AroundMe = 13, //自己周邊
	MyPet = 14, //我的寵物
	AllTeamPets = 15, //全體寵物
	AllTeam = 16,  //全體
	MeAndMyPet = 17, //自己與自己寵物
	NoTargetUse = 17, //無目標使用
	NeedTarget = 21, //指定隊友及本人
	SomeonePet = 21, //指定隊友或本人的寵物
	SomeoneOrMe = 22,   //指定隊友或本人
	SomeoneOrSomething = 23, //指定任何目標
	AroundSomeone = 24, //以被指定隊友為中心周遭
	Terrain = 25, //指定地面
	Someone = 26, //指定隊友(非本人）
	NPC = 27,
	SomeoneOrMyPetOrMe = 28, //指定隊友:本人:本人的寵物	
}

/// <summary>
/// Success is 0, so a default value reads as Success; 1 to 14 are outcomes other than Success.
/// </summary>
public enum CastingCheckType {
	Success = 0,
	CoolDown = 1,
	NotEnoughHP = 2,
	NotEnoughMP = 3,
	TooLong = 4,
	TooNear = 5,
	TooHeight = 6,
	WrongTarget = 7,
	Fail = 8,
	Casting = 9,
	CantThroughOB = 10,
	Passive = 11,
	SceneLimit = 12,
	NoGroundPos = 13,
	Riding = 14,
}

/// <summary>
/// Max is 3, one above Broken, and no other member holds 3.
/// </summary>
public enum CastingStatusType {
	Min = 0,
	Done = 0,
	Casting = 1,
	Broken = 2,
	Max = 3,
}
#endregion
