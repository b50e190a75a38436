/*
 * Question type row: an ID, a 10-character title, and red, green and blue byte components.
 */
using System;
using System.Runtime.InteropServices;

public class R_QuestionType
{

    public UInt16 mID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String mTypeTitle;
	public Byte mRed;
	public Byte mGreen;
	public Byte mBlue;
}
