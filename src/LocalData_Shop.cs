/*
 * Price rows: R_Diamond maps a price to a diamond count and a 12-character store purchase ID, and
 * R_MyCard maps an NT price to a count.
 */
using System.Runtime.InteropServices;



public class R_Diamond
{
	public ushort Price;			// 金額
	public ushort Diamond;			// 可得砂石數
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
	public string purID;            // apple上架 id
}



public class R_MyCard
{
	public ushort NT;            // NT價錢
	public ushort DiamondNum;    // 砂石數
}
