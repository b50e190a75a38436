/*
 * Builds lookups from the loaded tables and keeps them in static fields: stages split by kind, a
 * fixed set of three daren items, and traffic clear rows grouped by stage. ReadData fills all of
 * them and then removes cached movies; until it runs, the getters return empty collections. The
 * getters are extension methods that ignore their receiver and hand back the shared static
 * instance, so a change made by one caller is seen by every other.
 */
using System.Collections.Generic;

public static class TableExtra
{
	static List<R_Stage> _fightStages = new List<R_Stage>();
	static List<R_Stage> _darenStages = new List<R_Stage>();
	static List<R_Stage> _trafficStages = new List<R_Stage>();
	static Dictionary<int, R_Item> _darenItems = new Dictionary<int, R_Item>();
	static Dictionary<int, List<R_TrafficClear>> _trafficClears = new Dictionary<int, List<R_TrafficClear>>();

	public static void ReadData()
	{
		List<R_Stage> table;
		if (TableData.GetList(out table))
		{
			ReadFightKind(table);
		}
		// These run even when the stage table cannot be read.
		ProcessDarenItems();
		ProcessTrafficClear();
		R_Movie.DeleteCacheMovie();
	}

	/// <summary>
	/// The receiver is unused; any List&lt;R_Stage&gt;, even null, gets the same list.
	/// </summary>
	public static List<R_Stage> GetFightStages(this List<R_Stage> table)
	{
		return _fightStages;
	}

	public static List<R_Stage> GetDarenStages(this List<R_Stage> table)
	{
		return _darenStages;
	}

	/// <summary>
	/// All three lists are cleared first so a second read does not duplicate stages; rows whose
	/// Kind matches none of the three cases go into no list.
	/// </summary>
	static void ReadFightKind(this List<R_Stage> list)
	{
		_fightStages.Clear();
		_darenStages.Clear();
		_trafficStages.Clear();
		for (int j = 0; j < list.Count; j++)
		{
			var item = list[j];
			switch ((StageKind)item.Kind)
			{
				case StageKind.Normal:
					_fightStages.Add(item);
					break;
				case StageKind.Daren:
					_darenStages.Add(item);
					break;
				case StageKind.Traffic:
					_trafficStages.Add(item);
					break;
			}
		}
	}

	public static Dictionary<int, R_Item> GetDarenItems(this TableField<R_Item> table)
	{
		return _darenItems;
	}

	/// <summary>
	/// Items come from fixed values, not a table; Clear runs first because Dictionary.Add throws on
	/// an ID that is already present.
	/// </summary>
	static void ProcessDarenItems()
	{
		_darenItems.Clear();
		R_Item item = new R_Item();
		item.ID = 1;
		item.Name = "刪去法";
		item.PicName = "Delete";
		item.EffectName = "M_01";
		_darenItems.Add(item.ID, item);
		item = new R_Item();
		item.ID = 2;
		item.Name = "二選一";
		item.PicName = "Choose";
		item.EffectName = "M_03";
		_darenItems.Add(item.ID, item);
		item = new R_Item();
		item.ID = 3;
		item.Name = "偷看答案";
		item.PicName = "Locking";
		item.EffectName = "M_02";
		_darenItems.Add(item.ID, item);
	}

	static void ProcessTrafficClear()
	{
		_trafficClears.Clear();
		List<R_TrafficClear> table;
		if (TableData.GetList(out table))
		{
			List<R_TrafficClear> list;
			for (int i = 0; i < table.Count; i++)
			{
				// Rows with StageID 5, 5 and 7 give key 5 holding two rows in table order and key
				// 7 holding one.
				if (!_trafficClears.TryGetValue(table[i].StageID, out list))
				{
					list = new List<R_TrafficClear>();
					_trafficClears.Add(table[i].StageID, list);
				}
				list.Add(table[i]);
			}
		}
	}

	/// <summary>
	/// Returns null when the stage has no rows or ReadData has not run.
	/// </summary>
	public static List<R_TrafficClear> GetTrafficClears(this List<R_TrafficClear> table, ushort stageID)
	{
		List<R_TrafficClear> list;
		_trafficClears.TryGetValue(stageID, out list);
		return list;
	}

	public static List<R_Stage> GetTrafficStages(this List<R_Stage> table)
	{
		return _trafficStages;
	}
}
