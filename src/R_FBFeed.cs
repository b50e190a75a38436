/*
 * Row for a shared feed post: a byte ID plus a caption, content and picture address, each a
 * fixed-length marshalled string.
 */
using System.Runtime.InteropServices;



public class R_FBFeed
{
	public byte ID;			//id
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
	public string Caption;		//  分享動態的名稱
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Content;		//    分享動態內容
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string PictureUrl;	//  分享動態的圖片網址
}
