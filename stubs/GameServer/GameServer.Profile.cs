// Stand-in for the game server's profile messages: titles (2-10), head icons (2-12), diamonds to coins (2-11), mail claims (8-3), rankings (11-x).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public partial class GameServer
{
	/// <summary>The diamond cap (PlayerData.IsOverDiamondMax).</summary>
	private const uint DiamondMax = 999999999;
	/// <summary>Head icons from this id on are the activity tab's (UI_head); no event of this server gives them.</summary>
	private const ushort FirstActivityHead = 101;
	/// <summary>Rows a total ranking (11-2..11-4) lists.</summary>
	private const int RankingRows = 20;

	// 8-3 results, as Protocol_DragonMail_3 words them.
	private const byte MailOk = 0;
	private const byte MailBadId = 1;
	private const byte MailAlreadySent = 2;
	private const byte MailCoinCap = 3;
	private const byte MailDiamondCap = 8;

	// R_MailMsg's MailBonus[i].RewardType (MailRewardType).
	private const int RewardDiamond = 1;
	private const int RewardGold = 2;
	private const int MailBonusSlots = 5;

	private ServerTable _heads;

	/// <summary>The other players of the rankings: this server's own plain data.</summary>
	private static readonly Player[] RankedPlayers =
	{
		Ranked("100000000000101", "王大同", 4, 5, 12, 860, 2300, 140, 95, 1250000),
		Ranked("100000000000102", "林小雨", 0, 9, 8, 540, 3100, 90, 51, 380000),
		Ranked("100000000000103", "陳志明", 2, 3, 15, 1320, 1900, 210, 150, 5600000),
		Ranked("100000000000104", "張美玲", 6, 15, 18, 2010, 1700, 300, 240, 12800000),
		Ranked("100000000000105", "李阿寶", 1, 7, 3, 75, 4200, 30, 8, 9000),
	};

	partial void RegisterProfile()
	{
		string dat = Path.Combine(ServerSetup.FindProjectDir(), "Assets", "_ART", "Dat");
		_heads = ServerTable.Load(dat, "head");
		On(2, 10, OnChangeTitle);
		On(2, 11, OnDiamondsToCoins);
		On(2, 12, OnChangeHead);
		On(8, 3, OnClaimMail);
		On(11, 1, OnFriendsRanking);
		On(11, 2, (c, r) => SendRanking(c, 2, p => p.CorrectAns, (w, p) => w.U32(p.CorrectAns)));
		On(11, 3, (c, r) => SendRanking(c, 3, p => p.Lv * 100000000L + p.Exp, (w, p) => w.U16(p.Lv)));
		On(11, 4, (c, r) => SendRanking(c, 4, p => (long)p.Coin, (w, p) => w.U64(p.Coin)));
		AddCommand("give", "give ACCOUNT record FIGHTS WINS ANSWERS ACCUMULATED | count ID N | sign ID | mail TYPE: the player's record, "
			+ "a counted sign, a bit sign or a mail (sent at once to a player online)", Give);
	}

	private static Player Ranked(string fbid, string name, ushort head, ushort title, ushort lv, uint answers, uint spendMs,
		uint fights, uint wins, ulong coins)
	{
		return new Player
		{
			Account = fbid, AccountType = FacebookAccount, Name = name, LevelPicID = head, TitleName = title, Lv = lv,
			CorrectAns = answers, AnsTime = spendMs, CombatCount = fights, WinsCount = wins, Coin = coins
		};
	}

	/// <summary>2-10: u16 title. The title must be earned as UI_023.CheckTitleName reckons it. Answer u8 0 and u16 title, or u8 1.</summary>
	private void OnChangeTitle(Connection c, FrameReader r)
	{
		ushort title = r.U16();
		Player p = c.Player;
		if (!HasTitle(p, title))
		{
			c.Log("title " + title + " not earned");
			c.Send(new FrameWriter().U8(1), 2, 10);
			return;
		}
		p.TitleName = title;
		c.Send(new FrameWriter().U8(0).U16(title), 2, 10);
	}

	/// <summary>Kinds 1-3 count fights, wins and losses, 4-6 a counted sign (NumFlag), any other kind the bit sign NameFlag.</summary>
	private bool HasTitle(Player p, ushort title)
	{
		if (!_titles.Has(title))
		{
			return false;
		}
		long need = _titles.Int(title, "AchieveCount");
		int numFlag = _titles.Int(title, "NumFlag");
		switch (_titles.Int(title, "Kind"))
		{
			case 1:
				return p.CombatCount >= need;
			case 2:
				return p.WinsCount >= need;
			case 3:
				return p.CombatCount - p.WinsCount >= need;
			case 4:
			case 5:
			case 6:
				return numFlag > 0 && p.Counts[numFlag - 1] >= need;
			default:
				return HasSign(p, _titles.Int(title, "NameFlag"));
		}
	}

	private static bool HasSign(Player p, int sign)
	{
		return sign > 0 && (p.Signs[(sign - 1) / 8] & (1 << (sign & 7))) != 0;
	}

	/// <summary>2-12: u16 head icon. 0 (the FB picture) always; a normal icon once the count of its stage's keeper sign is reached. Answer u8 0 and u16 icon, or u8 1.</summary>
	private void OnChangeHead(Connection c, FrameReader r)
	{
		ushort head = r.U16();
		Player p = c.Player;
		int stage = _heads.Int(head, "FlagStageID");
		int sign = _stages.Int(stage, "CheckSign");
		bool allowed = head == 0 || head < FirstActivityHead && _heads.Has(head) && _stages.Has(stage)
			&& (sign == 0 ? 0 : p.Counts[sign - 1]) >= _stages.Int(stage, "CheckNum");
		if (!allowed)
		{
			c.Log("head icon " + head + " not earned");
			c.Send(new FrameWriter().U8(1), 2, 12);
			return;
		}
		p.LevelPicID = head;
		c.Send(new FrameWriter().U8(0).U16(head), 2, 12);
	}

	/// <summary>
	/// 2-11: u32 diamonds, u32 coins (the client's sum, not trusted: 1680 a diamond). Answer u8 0 and u32 coins, 1 (too few
	/// diamonds, or none asked) or 2 (past the coin cap); on 0, 3-1 types 1 and 2.
	/// </summary>
	private void OnDiamondsToCoins(Connection c, FrameReader r)
	{
		uint diamonds = r.U32();
		r.U32();
		Player p = c.Player;
		ulong coins = (ulong)diamonds * CoinsPerDiamond;
		byte result = diamonds == 0 || diamonds > p.Diamond ? (byte)1 : p.Coin + coins > Player.CoinMax ? (byte)2 : (byte)0;
		if (result != 0)
		{
			c.Send(new FrameWriter().U8(result), 2, 11);
			return;
		}
		p.Diamond -= diamonds;
		p.Coin += coins;
		c.Send(new FrameWriter().U8(0).U32((uint)coins), 2, 11);
		c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
	}

	/// <summary>8-3: u32 mail id. Answer u8 (0 ok, 1 no such mail, 2 claimed already, 3 coin cap, 8 diamond cap); on 0, 3-1 of what it gave.</summary>
	private void OnClaimMail(Connection c, FrameReader r)
	{
		uint id = r.U32();
		Player p = c.Player;
		Mail mail = p.Mails.FirstOrDefault(m => m.ID == id);
		ulong coins = 0;
		ulong diamonds = 0;
		for (int i = 0; mail != null && i < MailBonusSlots; i++)
		{
			string slot = "MailBonus[" + i + "].";
			int amount = _mailTypes.Int(mail.TypeID, slot + "Amount");
			switch (_mailTypes.Int(mail.TypeID, slot + "RewardType"))
			{
				case RewardDiamond:
					diamonds += (ulong)amount;
					break;
				case RewardGold:
					coins += (ulong)amount;
					break;
			}
		}
		byte result = mail == null ? (p.ClaimedMails.Contains(id) ? MailAlreadySent : MailBadId)
			: p.Coin + coins > Player.CoinMax ? MailCoinCap
			: p.Diamond + diamonds > DiamondMax ? MailDiamondCap
			: MailOk;
		c.Send(new FrameWriter().U8(result), 8, 3);
		if (result != MailOk)
		{
			return;
		}
		p.Mails.Remove(mail);
		p.ClaimedMails.Add(id);
		p.Coin += coins;
		p.Diamond += (uint)diamonds;
		if (diamonds > 0)
		{
			c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		}
		if (coins > 0)
		{
			c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
		}
	}

	/// <summary>Every character this server knows: its players and the plain others, with their FB ids.</summary>
	private IEnumerable<Player> RankingPlayers()
	{
		return _players.Values.Where(p => p.Created).Concat(RankedPlayers);
	}

	private static string FBIDOf(Player p)
	{
		return p.AccountType == FacebookAccount ? p.Account : string.Empty;
	}

	/// <summary>Wins per fight in thousandths of a percent, as RankItem shows it (/1000 "%").</summary>
	private static uint WinRate(Player p)
	{
		return p.CombatCount == 0 ? 0 : (uint)(p.WinsCount * 100000UL / p.CombatCount);
	}

	/// <summary>
	/// 11-1: u16 n, n FB ids (the friends, then the player's own). The ones this server knows, by answers, then the
	/// faster: u32 own rank, u16 level, u32 answers, u32 ms, u8 n, n x (u8 rank, str FB id, u16 head, u16 title, u16 level, u32 answers, u32 ms).
	/// </summary>
	private void OnFriendsRanking(Connection c, FrameReader r)
	{
		ushort count = r.U16();
		HashSet<string> ids = new HashSet<string>();
		for (int i = 0; i < count; i++)
		{
			ids.Add(r.Str());
		}
		Player me = c.Player;
		List<Player> board = RankingPlayers().Where(p => p == me || ids.Contains(FBIDOf(p)) && FBIDOf(p).Length > 0)
			.OrderByDescending(p => p.CorrectAns).ThenBy(p => p.AnsTime).Take(255).ToList();
		FrameWriter w = new FrameWriter().U32((uint)board.IndexOf(me) + 1).U16(me.Lv).U32(me.CorrectAns).U32(me.AnsTime).U8((byte)board.Count);
		for (int i = 0; i < board.Count; i++)
		{
			Player p = board[i];
			w.U8((byte)(i + 1)).Str(FBIDOf(p)).U16(p.LevelPicID).U16(p.TitleName).U16(p.Lv).U32(p.CorrectAns).U32(p.AnsTime);
		}
		c.Send(w, 11, 1);
	}

	/// <summary>
	/// 11-2 answers, 11-3 level, 11-4 coins (no payload): u32 own rank, own value, u32 own win rate, u8 n, n x (u8 rank,
	/// str FB id, u16 head, str name, u16 title, value, u32 win rate); the value is u32 answers, u16 level or u64 coins.
	/// </summary>
	private void SendRanking(Connection c, byte sub, Func<Player, long> score, Action<FrameWriter, Player> value)
	{
		Player me = c.Player;
		List<Player> board = RankingPlayers().OrderByDescending(score).ToList();
		FrameWriter w = new FrameWriter().U32((uint)board.IndexOf(me) + 1);
		value(w, me);
		w.U32(WinRate(me));
		List<Player> top = board.Take(RankingRows).ToList();
		w.U8((byte)top.Count);
		for (int i = 0; i < top.Count; i++)
		{
			Player p = top[i];
			w.U8((byte)(i + 1)).Str(FBIDOf(p)).U16(p.LevelPicID).Str(p.Name).U16(p.TitleName);
			value(w, p);
			w.U32(WinRate(p));
		}
		c.Send(w, 11, sub);
	}

	private string Give(string[] words)
	{
		Player p = words.Length > 2 ? FindPlayer(words[1]) : null;
		uint[] n = new uint[Math.Max(0, words.Length - 3)];
		bool numbers = p != null && Enumerable.Range(0, n.Length).All(i => uint.TryParse(words[i + 3], out n[i]));
		string what = numbers ? words[2] + " " + n.Length : string.Empty;
		List<FrameWriter> news = new List<FrameWriter>();
		byte main = 3;
		if (what == "record 4" && n[1] <= n[0])
		{
			p.CombatCount = n[0];
			p.WinsCount = n[1];
			p.CorrectAns = n[2];
			p.AccumulateCoin = n[3];
			news.Add(new FrameWriter().U8(9).U32(p.CombatCount));
			news.Add(new FrameWriter().U8(10).U32(p.WinsCount));
			news.Add(new FrameWriter().U8(12).U32(p.CorrectAns));
			news.Add(new FrameWriter().U8(11).U64(p.AccumulateCoin));
		}
		else if (what == "count 2" && n[0] >= 1 && n[0] <= p.Counts.Length && n[1] <= ushort.MaxValue)
		{
			p.Counts[n[0] - 1] = (ushort)n[1];
			news.Add(new FrameWriter().U8(6).U16((ushort)n[0]).U16((ushort)n[1]));
		}
		else if (what == "sign 1" && n[0] >= 1 && n[0] <= p.Signs.Length * 8)
		{
			int index = ((int)n[0] - 1) / 8;
			p.Signs[index] |= (byte)(1 << ((int)n[0] & 7));
			news.Add(new FrameWriter().U8(8).U16((ushort)(index + 1)).U8(p.Signs[index]));
		}
		else if (what == "mail 1" && _mailTypes.Has((int)n[0]))
		{
			Mail m = new Mail { ID = _nextMailId++, TypeID = (ushort)n[0], Time = DateTime.Now };
			p.Mails.Add(m);
			news.Add(new FrameWriter().U8(2).U8(1).U32(m.ID).U16(m.TypeID)
				.U16((ushort)m.Time.Year).U8((byte)m.Time.Month).U8((byte)m.Time.Day).U8((byte)m.Time.Hour).U8((byte)m.Time.Minute));
			main = 8;
		}
		else
		{
			return "usage: give ACCOUNT record FIGHTS WINS ANSWERS ACCUMULATED | count ID N | sign ID | mail TYPE "
				+ "(a known player; wins at most the fights; a row of the mailmsg table)";
		}
		Connection online = _connections.FirstOrDefault(o => o.Player == p);
		for (int i = 0; online != null && i < news.Count; i++)
		{
			online.Send(news[i], main, 1);
		}
		return p.Account + ": given " + string.Join(" ", words.Skip(2)) + (online == null ? " (from the next login)" : " (sent)");
	}
}

public partial class Player
{
	/// <summary>Mails already claimed (8-3 answers 2 for them).</summary>
	public HashSet<uint> ClaimedMails = new HashSet<uint>();
}
