// Stand-in for the game server's player records: one account and its character, kept in memory.
using System;
using System.Collections.Generic;

public partial class Player
{
	public const ulong CoinMax = 99999999999ul;
	/// <summary>Seconds a pocket-money coin takes to come in (UI_main.AccumulateTimeBase, no skill bonus).</summary>
	public const uint PocketSeconds = 60;

	// The account, as 1-1 names it.
	public string Account;
	public byte AccountType;
	public string Password;
	public string FBName = string.Empty;

	// The character; Name stays null until 1-2 or 1-3 creates it.
	public uint CardID;
	public string Name;
	public byte Gender;
	public byte Age;
	public string Phone = string.Empty;
	public byte Area;
	public byte Entry;
	public byte Level;
	public ushort Lv = 1;
	public uint Exp;
	public uint Diamond;
	public ulong Coin;
	/// <summary>When the pocket last stood empty; it fills from then on.</summary>
	public DateTime PocketSince;
	public uint CombatCount;
	public uint WinsCount;
	public ulong AccumulateCoin;
	public uint CorrectAns;
	public uint AnsTime;
	public ushort TitleName;
	public ushort LevelPicID;
	/// <summary>Sign bits, 8 a byte, as StaticSign keeps them (sign n is bit 1 &lt;&lt; (n &amp; 7) of byte (n - 1) / 8).</summary>
	public byte[] Signs = new byte[500];
	/// <summary>Counts, as StaticSignCount keeps them (count n at index n - 1).</summary>
	public ushort[] Counts = new ushort[500];
	public List<ushort> Skills = new List<ushort>();
	public List<Mail> Mails = new List<Mail>();

	public bool Created
	{
		get { return Name != null; }
	}

	/// <summary>The pocket's size as UI_main.RefrshPocketMoney works it out from the level's bonus (same float sums).</summary>
	public static uint PocketCapacity(int levelBonus)
	{
		return (uint)Math.Floor(30 * ((1000 + levelBonus) / 1000f));
	}

	/// <summary>Coins in the pocket now, and the seconds until it is full (what 1-4 and 3-1 type 4 carry).</summary>
	public uint Pocket(DateTime now, uint capacity, out ushort remainSec)
	{
		uint full = capacity * PocketSeconds;
		double elapsed = Math.Max(0, (now - PocketSince).TotalSeconds);
		if (elapsed >= full)
		{
			remainSec = 0;
			return capacity;
		}
		uint seconds = (uint)elapsed;
		remainSec = (ushort)(full - seconds);
		return seconds / PocketSeconds;
	}

	/// <summary>Empties the pocket into the coins; a coin part-way in keeps its progress. Returns the coins taken.</summary>
	public uint ClaimPocket(DateTime now, uint capacity)
	{
		ushort remainSec;
		uint amount = Pocket(now, capacity, out remainSec);
		if (amount == 0 || Coin + amount > CoinMax)
		{
			return 0;
		}
		uint part = remainSec == 0 ? 0 : (uint)Math.Max(0, (now - PocketSince).TotalSeconds) % PocketSeconds;
		PocketSince = now.AddSeconds(-part);
		Coin += amount;
		return amount;
	}
}

public class Mail
{
	public uint ID;
	public ushort TypeID;
	public DateTime Time;
}
