using System;


/// <summary>
/// 靜態陣列。
/// </summary>
public class StaticSignCount
{
    private ushort[] m_Data;            // 原始的資料指針

    /// <summary>
    /// 永久記號
    /// </summary>
    /// <param name="iCapacity">所需要的容量</param>
    public StaticSignCount(int iCapacity)
    {
        // A negative capacity is treated as zero.
        int iCapMax = Math.Max(0, iCapacity);
        m_Data = new ushort[iCapMax];

        Clear();
    }

    /// <summary>
    /// 原始數值
    /// </summary>
    public ushort[] Signs
    {
        get
        {
            return (m_Data);
        }
    }

    /// <summary>
    /// 清除所有資料
    /// </summary>
    public void Clear()
    {
        Array.Clear(m_Data, 0, m_Data.Length);
    }

    /// <summary>
    /// 更新指定索引的記數永久標記
    /// </summary>
    /// <param name="iIndex">基礎索引位置</param>
    /// <param name="iValue">記數永標值</param>
    public void Update(ushort iIndex, ushort iValue)
    {
        // iIndex is 1-based. An input of 0 wraps to 65535 and fails the range check.
        --iIndex;

        if (iIndex >= m_Data.Length)
        {
            CommonFunction.DebugMsg("記數永標的索引值超出了陣列範圍...");
            return;
        }

        // 設成給的資料值
        m_Data[iIndex] = iValue;
    }

    /// <summary>
    /// 取得永標記數
    /// </summary>
    /// <param name="iSignID"></param>
    public ushort GetCount(int iSignID)
    {
        // Sign IDs are 1-based, so a non-positive or out-of-range ID reports a count of zero.
        if (iSignID <= 0 || iSignID > m_Data.Length)
        {
            return (0);
        }

        // Sign IDs index the counts directly, offset by one. Sign 1 reads m_Data[0].
        return (m_Data[iSignID - 1]);
    }
}
