/*
 * Mail rows as loaded from a table. R_MailMsg carries an ID, up to five reward entries, a title,
 * content and two picture names, all with fixed marshalled sizes, and each MailRewardContent pairs
 * a reward type code with a number and an amount. GetRewardName turns one reward into display
 * text, and MailData records a mail ID, its type ID and a time.
 */
using System;
using System.Runtime.InteropServices;



public class MailRewardContent
{
	public byte RewardType;        // 獎勵種類  MailRewardType
	public ushort Number;        // 獎勵代號
	public uint Amount;            // 獎勵數量
}



/// <summary>
/// 這是系統代表的信件格式
/// 信件的ID是給Client參考的
/// </summary>
public class R_MailMsg
{
	public ushort ID;            // 信件ID
	/// <summary>
	/// Marshalled as exactly five entries, so GetRewardName takes indexes 0 to 4 once the array is
	/// filled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public MailRewardContent[] MailBonus;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Title;            // 信件標題
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
	public string Content;        // 內容
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Pic2DFirst;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public string Pic2DSecond;



	/// <summary>
	/// 獎勵名稱
	/// </summary>
	public string RewardName
	{
		get
		{
			// Names only the first reward.
			return GetRewardName(0);
		}//end get
	}//end RewardName


	public string GetRewardName(int index)
	{
		// The byte is cast to MailRewardType, and a value that matches no case returns an empty
		// string.
		switch ((MailRewardType)MailBonus[index].RewardType)
		{
			//沒有獎品
			case MailRewardType.NoReward:
				return (CStr.HDSTR_0010[0]);

			//砂石
			case MailRewardType.Diamond:
				return (string.Format(CStr.HDSTR_0010[1], MailBonus[index].Amount));

			//金幣
			case MailRewardType.Gold:
				return (string.Format(CStr.HDSTR_0010[2], MailBonus[index].Amount));

			//經驗值
			case MailRewardType.FriendlyValue:
				return (string.Format(CStr.HDSTR_0010[3], MailBonus[index].Amount));
				
			//體力值
			case MailRewardType.Stamina:
				return (string.Format(CStr.HDSTR_0010[4], MailBonus[index].Amount));
				
			case MailRewardType.SignBall:
				return (string.Format(CStr.HDSTR_0010[5], MailBonus[index].Amount));

			//美女卡
			case MailRewardType.Card:
				{
					R_Card card;
					// Card rewards use Number as the card ID and show the card's name. If no
					// R_Card row matches, the break falls through to the empty string.
					if (TableData.GetData((int)MailBonus[index].Number, out card))
						return (string.Format(CStr.HDSTR_0010[6], card.Name));
				}
				break;

			//高階探索
			case MailRewardType.HighRankScouts:
				return (string.Format(CStr.HDSTR_0010[7], MailBonus[index].Amount));

			//一般探索
			case MailRewardType.NomalScouts:
				return (string.Format(CStr.HDSTR_0010[8], MailBonus[index].Amount));
		}
		return (string.Empty);
	}


} // end class R_MailMsg



public class MailData
{
	public uint m_MailID;
	public ushort m_MailTypeID;
	public DateTime m_Time;
}
