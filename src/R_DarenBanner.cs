/*
 * Banner table row: an ID, a platform byte, and sprite name and URL strings marshalled as 10- and
 * 60-character buffers.
 */
using System;
using System.Runtime.InteropServices;

public class R_DarenBanner
{

    public UInt16 ID;
    public Byte Platform;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String SpriteName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
	public String Url;
}
