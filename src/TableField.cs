/*
 * Holds one data table whose rows are of type T, keyed by the first public field of T, which must
 * be a ushort or a byte. Constructing it with a file name registers it as the single instance for
 * T, and the static GetValue and GetList methods serve that instance. Load parses the bytes into
 * _list in file order and builds _dict, a key-sorted Record list, by binary-search insertion;
 * lookups then binary-search _dict.
 */
using System.Collections.Generic;
using System.Reflection;

public class TableField<T> : IGameTableLoadStrategy
{
    private static TableField<T> _instance;

    private TableField()
    {
    }

    public TableField(string fileName)
    {
        _fileName = fileName;
        _instance = this;
    }

    bool IGameTableLoadStrategy.Load(byte[] bytes)
    {
        T[] list = CommonFunction.LoadTableData<T>(bytes);
        _list = new List<T>(list.Length);
        _list.AddRange(list);
        _dict = new List<Record>(list.Length);

        FieldInfo[] fieldInfos = typeof (T).GetFields();
        // The key is whichever field GetFields returns first; any other field type makes Load
        // return false.
        FieldInfo fieldInfo = fieldInfos[0];
        System.Type fieldType = fieldInfo.FieldType;

        for (int i = 0; i < list.Length; i++)
        {
            var o = list[i];
            
            int key;
            if (fieldType == typeof(ushort))
            {
                key = (ushort) fieldInfo.GetValue(o);
            }
            else if (fieldType == typeof(byte))
            {
                key = (byte) fieldInfo.GetValue(o);
            }
            else
            {
                return false;
            }

            // Keys arriving as 5, 2, 9 are inserted at positions 0, 0 and 2, leaving _dict ordered
            // 2, 5, 9.
            int index = SearchInsertIndex(key);
            if (index >= 0)
            {
                Record record = new Record();
                record.key = key;
                record.value = list[i];
                _dict.Insert(index, record);
            }
            else
            {
                // A repeated key stops loading and returns false; the rows inserted before it stay
                // in _dict.
                CommonFunction.DebugError(string.Format("資料表的索引鍵重複：型別={0}  索引鍵={1}", GetType(), key));
                return false;
            }
        }
        return true;
    }

    ~TableField()
    {
	    if (_list != null)
	    {
			_list.Clear();
			_list = null;
			_dict.Clear();
			_dict = null;
	    }
    }

	/// <summary>
	/// Looks up by key, not by position; a missing key yields default(T).
	/// </summary>
	public T this[int index]
	{
		get
		{
			T value;
			TryGetValue(index, out value);
			return value;
		}
	}

    public string FileName
    {
        get { return _fileName; }
    }

    public List<T> List
    {
        get { return _list; }
    }

	public int Count
	{
		get { return _list.Count; }
	}

	public bool TryGetValue(int indexKey, out T value)
	{
		int index = SearchIndex(indexKey);
		if (index >= 0)
		{
			value = _dict[index].value;
		}
		else
		{
			value = default(T);
		}

		return index >= 0;
	}

	public bool ContainsKey(int indexKey)
	{
		return SearchIndex(indexKey) >= 0;
	}

	//-------------------------------------------------
	// SearchInsertIndex
	//-------------------------------------------------
	private int SearchInsertIndex(int indexKey)
	{
		// Returns where indexKey belongs to keep _dict sorted, or -1 if it is already there. With
		// keys 2, 5, 9 and indexKey 7: mid 1 (5 < 7) sets imin to 2, then mid 2 (9 > 7) sets imax
		// to 1, so 2 is returned.
		int imin = 0;
		int imax = _dict.Count - 1;
		while (imin <= imax)
		{
			int imid = (imin + imax) / 2;
			if (_dict[imid].key < indexKey)
			{
				imin = imid + 1;
			}
			else if(_dict[imid].key > indexKey)
			{
				imax = imid - 1;
			}
			else
			{
				return -1;
			}
		}
		return imin;
	}


	//-------------------------------------------------
	// SearchIndex
	//-------------------------------------------------
	private int SearchIndex(int indexKey)
	{
		// A plain binary search over the sorted keys, returning the position or -1.
		int imin = 0;
		int imax = _dict.Count - 1;
		while (imin <= imax)
		{
			int imid = (imin + imax) / 2;
			if (_dict[imid].key == indexKey)
			{
				return imid;
			}

			if (_dict[imid].key < indexKey)
			{
				imin = imid + 1;
			}
			else
			{
				imax = imid - 1;
			}
		}

		return -1;
	}

	public void Clear()
	{
		_list.Clear();
		_dict.Clear();
	}


	public static bool GetValue(int indexKey, out T value)
	{
		return _instance.TryGetValue(indexKey, out value);
	}

	public static bool GetValue(out TableField<T> value)
	{
		value = _instance;
		return value != null;
	}

	public static bool GetValue(out List<T> value)
	{
		value = _instance.List;
		return value != null;
	}

	public static List<T> GetList()
	{
		return _instance.List;
	}

	private string _fileName;
	private List<T> _list = new List<T>(0);
	private List<Record> _dict = new List<Record>(0);
	private class Record
	{
		public int key;
		public T value;
	}
}
