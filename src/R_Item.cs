/*
 * Item row with an ID and name, picture and effect strings, each marshalled as a 10-character
 * buffer; TableExtra builds its own three of these in code.
 */
using System;
using System.Runtime.InteropServices;

public class R_Item
{
    public UInt16 ID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String Name;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public String PicName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public String EffectName;
}
