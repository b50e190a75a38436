/*
 * Provides one lazily created shared instance with two tools: an insertion sort that keeps equal
 * elements in input order, and a string comparison built on the zh-TW culture. The comparison uses
 * plain culture order when either string starts with a character in rx. Otherwise it returns -1
 * when only s1 starts with a digit, 1 when only s2 does, and the negated culture order for the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 穩定排序
/// </summary>
class StableSort
{
	protected static StableSort _instance;
    protected System.Globalization.CultureInfo _cultureInfo;
    protected Regex rx = new Regex("^[一-龥]");

	private StableSort()
    {
        _cultureInfo = new System.Globalization.CultureInfo("zh-TW");	// 這樣是為了解決 Mac Mono 的錯，它會去使用系統字元尋找而不知它大小
    }
	~StableSort() { _instance = null; }

	public static StableSort Instance { get { if(_instance == null) _instance = new StableSort(); return _instance; } }

	/// <summary>
	/// 使用插入排序的方法來作為穩定排序
	/// </summary>
	public void InsertionSort<T>(ref List<T> list, Comparison<T> comparison)
	{
		// c# List 的sort為快速排序，具有不穩定的特性，所以在此用自己實作的插入排序。確保排序後物件的相對順序不變。
		for(int j = 1; j < list.Count; j++)
		{
			int i;
			T key = list[j];
			for(i = j - 1; i >= 0; i--)
			{
				T nowValue = list[i];
				// Scanning leftward, key is placed after the first element it compares less than
				// or equal to, so equal items keep their order. The result runs from greatest to
				// least under comparison: with (a, b) => a - b, [1, 2] becomes [2, 1].
				if(comparison(key, nowValue) <= 0)
				{
					list.RemoveAt(j);
					list.Insert(i + 1, key);	// 將 key 插入在 nowValue 之後，其間的值都往後移一個位置。
					break;
				}
				else if (i == 0 && comparison(key, nowValue) > 0)	// key應排在最前--> 移到第0位置，其它皆往後移
				{
                    list.RemoveAt(j);
                    list.Insert(i, key);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 比較中文的排序方式
	/// </summary>
	public int CompareByChinese(string s1, string s2)
	{
		// 若s1及s2都不為中文字，有數字大小關係，數字排在文字之前
		if(!isChineseCapture(s1.ToUpper()) && !isChineseCapture(s2.ToUpper()))
		{
			// Reached only when neither string starts with a character matched by rx. An empty
			// string throws here because index 0 does not exist.
			if(Char.IsNumber(s1, 0) && !Char.IsNumber(s2, 0))
				return -1;
			else if(Char.IsNumber(s2, 0) && !Char.IsNumber(s1, 0))
				return 1;
			else
                return -_cultureInfo.CompareInfo.Compare(s1, s2);
		}
		else
			return _cultureInfo.CompareInfo.Compare(s1, s2);
	}

	/// <summary>
	/// 判斷目標字串是否為中文字
	/// </summary>
	private bool isChineseCapture(string s)
	{
		var m = rx.Match(s);

		if(m.Success && m.Index == 0)
			return true;
		return false;
	}
}
