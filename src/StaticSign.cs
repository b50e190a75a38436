/*
 * Stores permanent signs as bits, eight per byte, with sign IDs counted from 1. Update overwrites
 * one whole byte and records in ReceiveSigns the IDs whose bits went from clear to set in that
 * call. HasSign tests one bit, and HasReceiveSign checks the list from the latest update.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 靜態陣列。
/// </summary>
public class StaticSign
{
    /// <summary>
    /// Bit for each position within a byte: position 0 is bit value 2 and position 7 is bit value
    /// 1, matching the 1 &lt;&lt; (id &amp; 7) mask in HasSign.
    /// </summary>
    static byte[] TEST_FLAGS = new byte[] { 2, 4, 8, 16, 32, 64, 128, 1 };

    private byte[] _data;        // 原始的資料指針
    private List<int> _receiveSigns = new List<int>(8);    // 收到的新獲得的永標系列

    /// <summary>
    /// 永久記號
    /// </summary>
    /// <param name="capacity">所需要的容量</param>
    public StaticSign(int capacity)
    {
        int capacityMax = Math.Max(0, capacity);
        _data = new byte[capacityMax];
        Clear();
    }

    /// <summary>
    /// 原始數值
    /// </summary>
    public byte[] Signs
    {
        get
        {
            return _data;
        }
    }

    /// <summary>
    /// 取得永標通知資料
    /// </summary>
    public List<int> ReceiveSigns
    {
        get
        {
            return _receiveSigns;
        }
    }

    /// <summary>
    /// 清除所有資料
    /// </summary>
    public void Clear()
    {
        Array.Clear(_data, 0, _data.Length);
    }

    /// <summary>
    /// 更新指定基礎索引的永久標記
    /// </summary>
    /// <param name="sign_index">基礎索引位置，已經算過除以8</param>
    /// <param name="sign_value">永標值</param>
    public void Update(ushort sign_index, byte sign_value)
    {
        // 因為 inner position 是從1開始，所以需要-1
        --sign_index;

        // sign_index is unsigned, so an input of 0 wraps to 65535 after the decrement and then
        // meets this range check.
        if (sign_index >= _data.Length)
        {
            CommonFunction.DebugMsg("永標的索引值超出了陣列範圍...");
            return;
        }

        // 原本有的先備分起來
        byte b_oldMark = _data[sign_index];

        // 新的設成給的資料值
        _data[sign_index] = sign_value;

        // The list is rebuilt on each call, so it holds only the signs gained in the latest
        // update. Bits that the new value clears are not reported.
        _receiveSigns.Clear();

        //----------------------------------
        // 補上新的項目
        //----------------------------------

        // 原本應該是8號，位移後應該是64號
        int SignID = 1 + ((int)sign_index << 3);

        // Example: a sign_index of 1 after the decrement gives SignID 9, so this byte covers signs
        // 9 to 16.
        for (int i = 0; i < 8; ++i)
        {
            byte find = TEST_FLAGS[i];

            if ((b_oldMark & find) == 0 && (sign_value & find) == find)
            {
                _receiveSigns.Add(SignID + i);
            }
        }
    }

    /// <summary>
    /// 傳回是否包含指定永標ID
    /// </summary>
    /// <param name="sign_id">永標ID</param>
    /// <returns>false或者true</returns>
    public bool HasSign(int sign_id)
    {
        if (sign_id <= 0)
        {
            return false;
        }

        // 得到數值的索引位置
        int sindex = (sign_id - 1) >> 3;

        // 得到對應的標記
        int mark = 1 << (sign_id & 7);

        // Sign 1 maps to byte 0 with mask 2, sign 8 to byte 0 with mask 1, and sign 9 starts byte
        // 1. IDs beyond the stored bytes report false.
        if (sindex < _data.Length)
        {
            return ((_data[sindex] & mark) > 0);
        }

        return false;
    }

    /// <summary>
    /// 是否得到了新的永標
    /// </summary>
    /// <param name="sign_id"></param>
    /// <returns></returns>
    public bool HasReceiveSign(int sign_id)
    {
        return _receiveSigns.Contains(sign_id);
    }
}
