/*
 * Fifty ushort slots, all starting at zero, addressed from 1 to 50 through the indexer.
 */
using System.Collections.Generic;

public class ItemBag
{
    private List<ushort> _items = new List<ushort>(new ushort[50]);

    public ushort this[int index]
    {
        get { return _items[index - 1]; }
        set { _items[index - 1] = value; }
    }

    public int Count
    {
        get { return _items.Count; }
    }
}
