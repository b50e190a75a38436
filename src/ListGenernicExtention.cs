using System;
using System.Collections.Generic;


/// <summary>
/// 方法的功能擴張
/// 在List中使用comparison條件，使用Insertion Sort方式排序
/// </summary>
public static class ListGenernicExtention
{
	/// <summary>
	/// 列表插入排序
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="list"></param>
	/// <param name="comparison"></param>
	public static void InsertionSort<T>(this List<T> list, Comparison<T> comparison)
	{
		// The list is sorted in place. Each element from index 1 onward is moved behind the
		// nearest earlier element it compares greater than or equal to. The result is ordered so
		// that comparison(later, earlier) >= 0, and equal elements keep their order.
		for (int i = 1; i < list.Count; i++)
		{
			int j;
			T tmp = list[i];
			for (j = i - 1; j >= 0; j--)
			{
				T cur = list[j];
				if (comparison.Invoke(tmp, cur) >= 0)
				{
					// When j + 1 equals i, the remove and insert put the element back where it
					// was.
					list.RemoveAt(i);
					list.Insert(j + 1, tmp);
					break;
				}

				// tmp compared less than every earlier element, so it moves to the front.
				if (j == 0)
				{
					list.RemoveAt(i);
					list.Insert(j, tmp);
					break;
				}
			}
		}
	}

} // end class ListGenernicExtention
