// Stand-in for the game server's skill research (10-x, 3-3 kind 3) and its notices to players (2-2, 2-7, 2-8).
using System;
using System.IO;
using System.Linq;

public partial class GameServer
{
	/// <summary>Mode 2 of 10-1: diamonds cover the missing coins at this rate (Skill.Diamond2CoinForShortCoin).</summary>
	private const uint CoinsPerDiamond = 1680;
	/// <summary>One diamond cuts this many seconds of research (Skill.CutDownTimeCostDiamond).</summary>
	private const uint SecondsPerDiamond = 300;
	/// <summary>The skill guide (UI_Mask.eMaskType.Skill), whose sign 2-9 sets.</summary>
	private const ushort SkillGuide = 12;

	private ServerTable _skills;
	private ServerTable _marquees;

	partial void RegisterShop()
	{
		string dat = Path.Combine(ServerSetup.FindProjectDir(), "Assets", "_ART", "Dat");
		_skills = ServerTable.Load(dat, "skill");
		_marquees = ServerTable.Load(dat, "marquee");
		On(10, 1, OnSkillBegin);
		On(10, 2, OnSkillFinish);
		On(10, 3, OnSkillCutTime);
		AddCommand("marquee", "marquee TEXT: a marquee (2-2) to every player online", words => BroadcastText(words, 2, 2));
		AddCommand("notice", "notice TEXT: a notice the player must answer (2-7) to every player online", words => BroadcastText(words, 2, 7));
		AddCommand("marquee-id", "marquee-id N: marquee row N of the table (2-8) to every player online", MarqueeById);
		AddCommand("skill", "skill ACCOUNT add|remove ROW: gives or takes a skill row (10-4)", GiveSkill);
		AddCommand("skill-guide", "skill-guide ACCOUNT: the skill guide not yet done (sign 12 cleared); shown from the next login", ResetSkillGuide);
	}

	/// <summary>3-3 kind 3 (sent at login): u8 n, n x u16 the current row of each skill, u16 the row in research, u32 its seconds left.</summary>
	private void SendSkillData(Connection c)
	{
		Player p = c.Player;
		FrameWriter skills = new FrameWriter().U8(3).U8((byte)p.Skills.Count);
		foreach (ushort row in p.Skills)
		{
			skills.U16(row);
		}
		c.Send(skills.U16(p.Research).U32(p.ResearchLeft(DateTime.Now)), 3, 3);
	}

	/// <summary>
	/// 10-1: u16 row, u8 mode (1 pay in full; 2 diamonds for the missing coins). The row must be the next of its
	/// skill, open at the player's level, with no research running. Answer u8 (0 ok, 1 refused), u16 row, u32 seconds.
	/// </summary>
	private void OnSkillBegin(Connection c, FrameReader r)
	{
		ushort row = r.U16();
		byte mode = r.U8();
		Player p = c.Player;
		uint coinCost = (uint)_skills.Int(row, "UpgradeNeedCoin");
		ulong coinPaid = Math.Min(p.Coin, coinCost);
		uint diamondCost = (uint)_skills.Int(row, "UpgradeNeedDiamond") + (mode == 2 ? DiamondsForCoins(coinCost - coinPaid) : 0);
		uint seconds = (uint)_skills.Int(row, "UpgradeNeedSeconds");
		string refusal = null;
		if (p.Research != 0)
		{
			refusal = "research of " + p.Research + " running";
		}
		else if (!_skills.Has(row) || row != NextSkillRow(p, row))
		{
			refusal = "not the next row of its skill";
		}
		else if (p.Lv < _skills.Int(row, "PlayerLVLimit"))
		{
			refusal = "level too low";
		}
		else if (mode != 1 && mode != 2 || mode == 1 && coinPaid < coinCost || p.Diamond < diamondCost)
		{
			refusal = "cannot pay (mode " + mode + ")";
		}
		if (refusal != null)
		{
			c.Log("skill " + row + " refused: " + refusal);
			c.Send(new FrameWriter().U8(1).U16(row).U32(0), 10, 1);
			return;
		}
		p.Coin -= coinPaid;
		p.Diamond -= diamondCost;
		p.Research = row;
		p.ResearchDone = DateTime.Now.AddSeconds(seconds);
		c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
		c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		c.Send(new FrameWriter().U8(0).U16(row).U32(seconds), 10, 1);
	}

	/// <summary>10-2: u16 row, whose research time is up. Answer u8 (0 ok, 1 refused), u16 old row, u16 new row.</summary>
	private void OnSkillFinish(Connection c, FrameReader r)
	{
		ushort row = r.U16();
		Player p = c.Player;
		if (row == 0 || row != p.Research || p.ResearchLeft(DateTime.Now) > 0)
		{
			c.Log("skill " + row + " not done");
			c.Send(new FrameWriter().U8(1).U16(0).U16(0), 10, 2);
			return;
		}
		c.Send(FinishResearch(p), 10, 2);
	}

	/// <summary>10-3: u16 row in research, finished now for ceil(seconds left / 300) diamonds. Answer as 10-2.</summary>
	private void OnSkillCutTime(Connection c, FrameReader r)
	{
		ushort row = r.U16();
		Player p = c.Player;
		uint cost = CutTimeCost(p.ResearchLeft(DateTime.Now));
		if (row == 0 || row != p.Research || p.Diamond < cost)
		{
			c.Log("skill " + row + " cannot be cut short");
			c.Send(new FrameWriter().U8(1).U16(0).U16(0), 10, 3);
			return;
		}
		p.Diamond -= cost;
		c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		c.Send(FinishResearch(p), 10, 3);
	}

	/// <summary>The researched row takes its skill's place; the answer's body (0, old row or 0, new row).</summary>
	private FrameWriter FinishResearch(Player p)
	{
		ushort row = p.Research;
		ushort old = CurrentSkillRow(p, row);
		p.Skills.Remove(old);
		p.Skills.Add(row);
		p.Research = 0;
		return new FrameWriter().U8(0).U16(old).U16(row);
	}

	/// <summary>The player's row of the same skill as the given row, 0 if it has none.</summary>
	private ushort CurrentSkillRow(Player p, ushort row)
	{
		int main = _skills.Int(row, "MainID");
		return p.Skills.FirstOrDefault(s => _skills.Int(s, "MainID") == main);
	}

	/// <summary>The row to learn next in the given row's skill: its first row, or the next level of the current one.</summary>
	private ushort NextSkillRow(Player p, ushort row)
	{
		ushort current = CurrentSkillRow(p, row);
		return (ushort)(current == 0 ? _skills.Int(row, "MainID") : _skills.Int(current, "NextLevelID"));
	}

	public static uint DiamondsForCoins(ulong coins)
	{
		return (uint)((coins + CoinsPerDiamond - 1) / CoinsPerDiamond);
	}

	public static uint CutTimeCost(uint seconds)
	{
		return (seconds + SecondsPerDiamond - 1) / SecondsPerDiamond;
	}

	private string GiveSkill(string[] words)
	{
		ushort row;
		Player p = words.Length == 4 ? FindPlayer(words[1]) : null;
		if (p == null || !ushort.TryParse(words[3], out row) || !_skills.Has(row) || words[2] != "add" && words[2] != "remove")
		{
			return "usage: skill ACCOUNT add|remove ROW (a known player, a row of the skill table)";
		}
		byte type;
		if (words[2] == "add")
		{
			p.Skills.Remove(CurrentSkillRow(p, row));
			p.Skills.Add(row);
			type = 1;
		}
		else if (p.Skills.Remove(row))
		{
			type = 2;
		}
		else
		{
			return p.Account + " has no skill row " + row;
		}
		foreach (Connection c in _connections.Where(o => o.Player == p))
		{
			c.Send(new FrameWriter().U8(type).U16(row), 10, 4);
		}
		return p.Account + " skills: " + string.Join(" ", p.Skills);
	}

	private string ResetSkillGuide(string[] words)
	{
		Player p = words.Length == 2 ? FindPlayer(words[1]) : null;
		if (p == null)
		{
			return "usage: skill-guide ACCOUNT (a known player)";
		}
		p.Signs[(SkillGuide - 1) / 8] &= unchecked((byte)~(1 << (SkillGuide & 7)));
		return p.Account + ": the skill guide shows at the next login";
	}

	private string MarqueeById(string[] words)
	{
		ushort id;
		if (words.Length != 2 || !ushort.TryParse(words[1], out id) || !_marquees.Has(id))
		{
			return "usage: marquee-id N (a row of the marquee table)";
		}
		return Broadcast(new FrameWriter().U16(id), 2, 8);
	}

	private string Broadcast(FrameWriter message, byte main, byte sub)
	{
		Connection[] online = _connections.Where(c => c.Player != null && c.Player.Created).ToArray();
		foreach (Connection c in online)
		{
			c.Send(message, main, sub);
		}
		return "S:" + main + "-" + sub + " sent to " + online.Length + " player(s)";
	}

	private Player FindPlayer(string account)
	{
		return _players.Values.FirstOrDefault(p => p.Account == account);
	}

	private string BroadcastText(string[] words, byte main, byte sub)
	{
		if (words.Length < 2)
		{
			return "usage: " + words[0] + " TEXT";
		}
		return Broadcast(new FrameWriter().Str(string.Join(" ", words.Skip(1))), main, sub);
	}
}

public partial class Player
{
	/// <summary>The skill row in research (0 none) and when its time is up.</summary>
	public ushort Research;
	public DateTime ResearchDone;

	/// <summary>Whole seconds of research left, rounded as the client's Skill.m_UpgradingSeconds rounds them.</summary>
	public uint ResearchLeft(DateTime now)
	{
		double left = (ResearchDone - now).TotalSeconds;
		return Research == 0 || left <= 0 ? 0 : Convert.ToUInt32(left);
	}
}
