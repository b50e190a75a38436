using System.Runtime.InteropServices;



public class R_Banner
{
	public ushort ID;            //Banner 的Id ，從1開始連號
	/// <summary>
	/// 0 means all platforms, 1 Android and 2 iOS.
	/// </summary>
	public byte Platform;        //0 展現於每個平台，1 android，2 ios
	public byte IsOnlyDetect;    //1 只偵測檢核碼
	public byte Pos;            //位置 1 登入界面，2 首頁，3 資訊
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string SpriteName;    //貼圖名稱
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 90)]
	public string CheckCode;    //用來比對的檢核碼
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
	public string Url;            //Banner 貼的連結
}
