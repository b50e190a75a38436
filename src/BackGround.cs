/*
 * Holds a background picture ID that can be set as a raw number or as a BackGroundType value, and
 * calls Listener.PicID() after either setter. PicName looks up the BackGroundData row for that ID
 * in TableData and gives an empty string when no row exists.
 */
using System.Runtime.InteropServices;



public class BackGroundData
{
	public ushort ID;			// 背景ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
	public string PicName;	// 背景圖樣
}



public class BackGround
{
    public IBackGroundListener Listener = null;

	#region => Property
	/// <summary>
	/// 背景ID
	/// </summary>
	private ushort _PicID = 0;

	public ushort PicID
	{
		get
		{
			return (_PicID);
		}

		set
		{
			this._PicID = value;
			if (Listener != null)
				Listener.PicID();
		}
	}

	public BackGroundType PicType
	{
		get
		{
			return ((BackGroundType)this._PicID);
		}

		set
		{
			this._PicID = (ushort)value;
			if (Listener != null)
				Listener.PicID();
		}
	}

	public string PicName
	{
		get
		{
			BackGroundData back;
			if (TableData.GetData(_PicID, out back))
				return (back.PicName);
			return (string.Empty);
		}
	}
	#endregion
}
