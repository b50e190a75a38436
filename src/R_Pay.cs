/*
 * Payment table row: ID, price and special price, amount, name and description, an item ID, and
 * many numbered fields of byte or 16-bit width.
 */
using System;
using System.Runtime.InteropServices;

public class R_Pay
{
    public UInt16 ID;
    public UInt16 Price;
    public UInt16 SpecialPrice;
    public Byte Field4;
    public UInt16 Amount;
	/// <summary>
	/// Name, Description and Field8 are marshalled as fixed buffers of 20, 20 and 10 characters.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
    public String Name;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
    public String Description;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public String Field8;
    public Byte Field9;
    public UInt16 ItemID;
    public UInt16 Field11;
    public Byte Field12;
    public Byte Field13;
    public UInt16 Field14;
    public Byte Field15;
    public Byte Field16;
    public Byte Field17;
    public UInt16 Field18;
    public Byte Field19;
    public Byte Field20;
    public Byte Field21;
    public UInt16 Field22;
    public Byte Field23;
    public Byte Field24;
    public Byte Field25;
    public UInt16 Field26;
    public Byte Field27;
    public Byte Field28;
    public Byte Field29;
}
