/*
 * Table row pairing an ID with content text marshalled as a fixed 200-character buffer.
 */
using System;
using System.Runtime.InteropServices;

public class R_DarenSchedule
{

    public UInt16 ID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
	public String Content;

}
