using System.Runtime.InteropServices;



public class R_Push
{
	public ushort ID;            //Push 的Id ，從1開始連號
	/// <summary>
	/// Notification kinds 1 to 5, as listed.
	/// </summary>
	public byte Kind;            //時間推播訊息內容的種類(1:體力值回到全滿, 2:探索回歸, 3:轉蛋機魔法次數可以用了, 4:轉蛋機砂石次數可以用了, 5:轉蛋機魔法+砂石次數可以用了)
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Message;
	public ushort Year;
	public byte Month;
	public byte Day;
	public byte Week;
	public byte Hour;
	public byte Minute;
	/// <summary>
	/// Fields of the newer push table that EtceteraPlugin reads: the R_Time row of the schedule, and
	/// how many minutes before it the notice is shown. No table of this version loads R_Push.
	/// </summary>
	public ushort TimeID;
	public byte aheadMinute;
}
