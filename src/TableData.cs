/*
 * Static shortcuts that reach the table registered for row type T through TableField<T>, either by
 * key, as a whole table or as its row list.
 */
using System.Collections.Generic;

public class TableData
{
    public TableData()
    {
    }

    public static bool GetData<T>(int indexKey, out T value)
    {
        return TableField<T>.GetValue(indexKey, out value);
    }

    /// <summary>
    /// Returns default(T) for a missing key, which can't be told apart from a real row; the bool
    /// overload tells them apart.
    /// </summary>
    public static T GetData<T>(int indexKey)
    {
        T value;
        TableField<T>.GetValue(indexKey, out value);
        return value;
    }

    /// <summary>
    /// Returns default(T) when the key is missing, and logs the miss when logMissing is set.
    /// </summary>
    public static T GetData<T>(int indexKey, bool logMissing)
    {
        T value;
        if (!TableField<T>.GetValue(indexKey, out value) && logMissing)
        {
            CommonFunction.DebugError(string.Format("表格 {0} 沒有編號 {1} 的資料", typeof(T).Name, indexKey));
        }
        return value;
    }

    public static bool GetTable<T>(out TableField<T> value)
    {
        return TableField<T>.GetValue(out value);
    }

    public static TableField<T> GetTable<T>()
    {
        TableField<T> value;
        TableField<T>.GetValue(out value);
        return value;
    }

    public static bool GetList<T>(out List<T> value)
    {
        return TableField<T>.GetValue(out value);
    }

    /// <summary>
    /// Returns the rows in file order, not sorted by key.
    /// </summary>
    public static List<T> GetList<T>()
    {
        return TableField<T>.GetList();
    }
}
