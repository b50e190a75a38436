/*
 * Gift row for a stage: a stage ID, start and end values held as unsigned 32-bit numbers, and four
 * strings, each marshalled as a fixed-size buffer.
 */
using System;
using System.Runtime.InteropServices;

public class R_Gift
{
    public UInt16 StageID;
    public UInt32 StartDate;
    public UInt32 EndDate;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
    public String RuleContent;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 70)]
	public String RewardContent;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public String Company;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public String Logo;

}
