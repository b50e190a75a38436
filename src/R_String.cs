/*
 * String table row; Get returns the Text for an ID, or an empty string when no row has that ID.
 */
using System;

public class R_String
{
	public UInt16 ID;
	public String Text;

	public static String Get(UInt16 id)
	{
		R_String item;
		if (TableData.GetData<R_String>(id, out item))
		{
			return item.Text;
		}
		return String.Empty;
	}
}
