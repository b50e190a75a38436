using System.Runtime.InteropServices;



/// <summary>
/// 系統公告
/// </summary>
public class R_Announcement
{
	public byte Id;        // Announcement 的Id ，從1開始連號
	public byte Kind;        // 公告種類  [1.活動期間 2.晚期報名 3.飯店未開 4.得到大勇砂石 5.一般 6.淨化中場休息]
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
	public string Title;    // 公告標題

	/// <summary>
	/// Marshalled as a 10-character string even though the field is declared as a byte.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public byte New_pic;    // 是否為新貼圖(1:N 0:隱藏)

	public ushort Open_year;
	public byte Open_month;
	public byte Open_day;
	public byte Open_hour;    // 開始顯示日期

	public ushort End_year;
	public byte End_moth;
	public byte End_day;
	public byte End_hour;    // 顯示結束日期

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
	public string Content;        // 公告內容
}



public class R_Marquee
{
	public ushort ID;        // 跑馬燈ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Message;    // 文字顯示
}
