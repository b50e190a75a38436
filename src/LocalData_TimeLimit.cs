using System.Runtime.InteropServices;



public class R_Consume
{
	public ushort ID;			//商品編號
	public byte Kind1;			//商品1 種類: 1體力值,
	public ushort Price1;		//價格1，體力的數量或是銀幣

	public byte Kind2;			//商品2 種類: 1體力值,
	public ushort Price2;		//價格2

	public ushort SpecialOffer1;	//特價
	public ushort SpecialOffer2;	//特價

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string Description1;		//描述

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string Description2;		//描述
	public byte UseAsEventTime;		//玩家自訂條件
	public byte SaleLimitedTime;	//是否限時(0.永遠   1.限時)
	/// <summary>
	/// Two entries; the start and end of the sale window are presumably held in these slots. They
	/// start null. The window applies only when SaleLimitedTime is 1.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public R_DateHour[] TimeLimit = new R_DateHour[2];	//限時時間
}

public class R_DateHour
{
	public ushort Year;
	public byte Month;
	public byte Day;
	public byte Hour;
}
