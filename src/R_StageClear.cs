/*
 * Per-stage row holding ShowText marshalled as a fixed 42-character buffer.
 */
using System;
using System.Runtime.InteropServices;

public class R_StageClear
{

    public UInt16 StageID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 42)]
	public String ShowText;
}
