/*
 * Table row holding an ID and content text marshalled as a fixed 100-character buffer.
 */
using System;
using System.Runtime.InteropServices;

public class R_LiveSchedule
{

    public UInt16 mID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public String mContent;
}
