// Stand-in for the game server's copy of the game's tables: one text table of _ART/Dat (tab-separated, a header row of field names).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class ServerTable
{
	private readonly Dictionary<int, string[]> _rows = new Dictionary<int, string[]>();
	private string[] _fields = new string[0];

	public string Name { get; private set; }

	/// <summary>Rows keyed by their first column; a missing file gives an empty table (logged).</summary>
	public static ServerTable Load(string datDir, string name)
	{
		ServerTable table = new ServerTable();
		table.Name = name;
		string path = Path.Combine(datDir, name + ".txt");
		if (!File.Exists(path))
		{
			Console.WriteLine("[game] no table " + path);
			return table;
		}
		foreach (string line in File.ReadAllLines(path))
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			string[] cells = line.Split('\t');
			if (table._fields.Length == 0)
			{
				table._fields = cells;
			}
			else
			{
				int id;
				if (int.TryParse(cells[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
				{
					table._rows[id] = cells;
				}
			}
		}
		return table;
	}

	public bool Has(int id)
	{
		return _rows.ContainsKey(id);
	}

	public IEnumerable<int> Ids
	{
		get { return _rows.Keys; }
	}

	/// <summary>A number field of a row; 0 when the row or field is missing.</summary>
	public int Int(int id, string field)
	{
		string[] row;
		int column = Array.IndexOf(_fields, field);
		int value;
		if (column < 0 || !_rows.TryGetValue(id, out row) || column >= row.Length
			|| !int.TryParse(row[column], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return 0;
		}
		return value;
	}
}
