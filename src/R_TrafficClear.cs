/*
 * Traffic clear row; TableExtra groups these rows by StageID so they can be looked up per stage.
 */
using System;
using System.Runtime.InteropServices;

public class R_TrafficClear
{
    public Byte ID;
    public UInt16 StageID;
    public UInt16 RandID;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public String ShowEffectText;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 42)]
    public String ShowText;
}
