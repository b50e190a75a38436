// Stand-in for the game server's stage duel (9-x): opponent search, fee, questions, answers and settlement, against its own opponents.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

public partial class GameServer
{
	// 9-1 / 9-6 results, as Stage.ShowMessage words them.
	private const byte DuelOk = 0;
	private const byte DuelLackCoin = 1;
	private const byte DuelLowLevel = 2;
	private const byte DuelLackDiamond = 3;
	/// <summary>The cost byte of 9-1/9-5/9-6 that pays a short fee with diamonds (1 pays with coins).</summary>
	private const byte CostDiamond = 2;
	/// <summary>A right answer's score with the whole time left (FightGuide.StageBaseScore); the last round doubles it.</summary>
	public const int DuelBaseScore = 200;
	// Counted signs: the best run of right and of wrong answers in one fight (title kinds 4 and 5).
	private const ushort RightRunCount = 31;
	private const ushort WrongRunCount = 32;
	/// <summary>The battle guide (UI_Mask.eMaskType.Battle), whose sign says the first-fight tutorial is done.</summary>
	private const ushort BattleGuide = 11;

	/// <summary>Kind (the fight view's tabs: 1 地理, 2 歷史, 3 科學, 4 藝文, 5 生活, 6 體育), question, the right option, two wrong ones.</summary>
	public static readonly string[][] DuelQuestions =
	{
		new[] { "1", "世界上面積最大的海洋是？", "太平洋", "大西洋", "印度洋" },
		new[] { "1", "台灣本島最南端是哪裡？", "鵝鑾鼻", "富貴角", "三貂角" },
		new[] { "1", "日本的首都是哪一座城市？", "東京", "大阪", "京都" },
		new[] { "2", "秦朝的開國皇帝是誰？", "秦始皇", "漢武帝", "唐太宗" },
		new[] { "2", "萬里長城最早大規模修築於哪個時期？", "戰國至秦朝", "宋朝", "清朝" },
		new[] { "2", "第一次世界大戰於哪一年爆發？", "1914年", "1939年", "1894年" },
		new[] { "3", "水的化學式是什麼？", "H2O", "CO2", "O2" },
		new[] { "3", "太陽系中最大的行星是？", "木星", "土星", "地球" },
		new[] { "3", "植物行光合作用主要吸收哪種氣體？", "二氧化碳", "氧氣", "氮氣" },
		new[] { "4", "《西遊記》的作者是誰？", "吳承恩", "曹雪芹", "羅貫中" },
		new[] { "4", "「床前明月光」出自哪位詩人？", "李白", "杜甫", "白居易" },
		new[] { "4", "名畫《蒙娜麗莎》的作者是？", "達文西", "梵谷", "畢卡索" },
		new[] { "5", "一年有幾個月有31天？", "7個", "6個", "5個" },
		new[] { "5", "紅綠燈中黃燈代表什麼？", "警告將變燈", "可以加速通過", "禁止行人" },
		new[] { "5", "一打是幾個？", "12個", "10個", "6個" },
		new[] { "6", "籃球比賽每隊上場幾人？", "5人", "6人", "11人" },
		new[] { "6", "馬拉松全程約多少公里？", "42.195公里", "21公里", "50公里" },
		new[] { "6", "奧運五環共有幾種顏色的環？", "5種", "4種", "6種" },
	};

	/// <summary>The other players a search finds (Facebook id, name, title, head icon).</summary>
	private static readonly (string FBID, string Name, ushort Title, ushort Head)[] DuelOpponents =
	{
		("100000000000102", "小華", 4, 2),
		("100000000000103", "阿美", 9, 3),
		("100000000000104", "大雄", 2, 1),
	};

	private ServerTable _stages;
	private readonly Random _duelRandom = new Random();
	/// <summary>How the opponents answer: "random" (right 3 times in 5), "right" or "wrong"; the duel-enemy command sets it.</summary>
	private string _enemyMode = "random";
	/// <summary>The opponents' answer time in seconds; 0 for a random time.</summary>
	private double _enemySeconds;

	partial void RegisterDuel()
	{
		_stages = ServerTable.Load(Path.Combine(ServerSetup.FindProjectDir(), "Assets", "_ART", "Dat"), "stage");
		On(9, 1, (c, r) => OnSearchEnemy(c, r, false));
		On(9, 5, (c, r) => OnSearchEnemy(c, r, true));
		On(9, 6, OnSureChallenge);
		On(9, 3, OnDuelAnswer);
		On(9, 4, OnNextQuestion);
		On(9, 7, OnTaunt);
		AddCommand("duel-enemy", "duel-enemy random|right|wrong [SECONDS]: how (and how fast) the duel opponents answer", SetEnemyMode);
		AddCommand("duel", "duel ACCOUNT: the player's duel under way or last", ShowDuel);
		AddCommand("duel-exp", "duel-exp ACCOUNT EXP: the player's experience within its level", SetDuelExp);
		AddCommand("duel-guide", "duel-guide ACCOUNT: the first-fight tutorial not yet done (sign 11 cleared); shown from the next login", ResetBattleGuide);
	}

	/// <summary>A right answer's score: the base, doubled on the last round, times the share of the round's time left.</summary>
	public static ushort DuelScore(int fightSeconds, double spentSeconds, bool lastRound)
	{
		double left = Math.Max(0, 1 - spentSeconds / fightSeconds);
		return (ushort)Math.Round(DuelBaseScore * (lastRound ? 2 : 1) * left);
	}

	/// <summary>The winner's streak bonus in coins: a quarter of the fee for each right answer in a row beyond the first.</summary>
	public static ulong StreakBonus(ulong fee, int bestRun)
	{
		return bestRun < 2 ? 0 : fee * (ulong)(bestRun - 1) / 4;
	}

	/// <summary>
	/// 9-1 (and 9-5, the rematch): u16 stage, u8 cost (1 coins, 2 diamonds for the coins short). Answer 9-1: u8 result,
	/// str enemy FB id (empty for the keeper), str name, u16 title, u32 the highest total score, u16 head icon.
	/// </summary>
	private void OnSearchEnemy(Connection c, FrameReader r, bool rematch)
	{
		ushort stage = r.U16();
		byte cost = r.U8();
		Player p = c.Player;
		if (!_stages.Has(stage))
		{
			c.Log("no stage " + stage);
			return;
		}
		byte result = CheckFee(p, stage, cost);
		if (result != DuelOk)
		{
			c.Send(new FrameWriter().U8(result).Str(string.Empty).Str(string.Empty).U16(0).U32(0).U16(0), 9, 1);
			return;
		}
		int rounds = _stages.Int(stage, "FightRounds");
		Duel last = p.Duel;
		Duel d = new Duel { Stage = stage, Rounds = rounds, Seconds = _stages.Int(stage, "FightSeconds") };
		d.Keeper = KeeperCount(p, stage) < _stages.Int(stage, "CheckNum");
		if (!d.Keeper)
		{
			var enemy = DuelOpponents[_duelRandom.Next(DuelOpponents.Length)];
			if (rematch && last != null && !last.Keeper)
			{
				enemy = (last.EnemyFBID, last.EnemyName, last.EnemyTitle, last.EnemyHead);
			}
			(d.EnemyFBID, d.EnemyName, d.EnemyTitle, d.EnemyHead) = enemy;
		}
		d.Questions = Enumerable.Range(0, DuelQuestions.Length).OrderBy(i => _duelRandom.Next()).Take(rounds).ToArray();
		p.Duel = d;
		uint maxTotal = (uint)(DuelBaseScore * (rounds + 1));
		c.Send(new FrameWriter().U8(DuelOk).Str(d.EnemyFBID).Str(d.EnemyName).U16(d.EnemyTitle).U32(maxTotal).U16(d.EnemyHead), 9, 1);
	}

	/// <summary>0, or the 9-1 result that refuses the stage: the level, then the coins, or the diamonds for the coins short.</summary>
	private byte CheckFee(Player p, int stage, byte cost)
	{
		ulong fee = (ulong)_stages.Int(stage, "EntryFee");
		if (p.Lv < _stages.Int(stage, "OpenLv"))
		{
			return DuelLowLevel;
		}
		if (p.Coin >= fee)
		{
			return DuelOk;
		}
		if (cost != CostDiamond)
		{
			return DuelLackCoin;
		}
		return p.Diamond >= DiamondsForCoins(fee - p.Coin) ? DuelOk : DuelLackDiamond;
	}

	private int KeeperCount(Player p, int stage)
	{
		int sign = _stages.Int(stage, "CheckSign");
		return sign > 0 ? p.Counts[sign - 1] : int.MaxValue;
	}

	/// <summary>
	/// 9-6: u16 stage, u8 cost. Takes the fee (3-1 coins, and diamonds when they pay the coins short), then the first
	/// question. Answered with 9-6 (u8 result) only when refused.
	/// </summary>
	private void OnSureChallenge(Connection c, FrameReader r)
	{
		ushort stage = r.U16();
		byte cost = r.U8();
		Player p = c.Player;
		Duel d = p.Duel;
		if (d == null || d.Paid || d.Stage != stage)
		{
			c.Log("9-6 for stage " + stage + " without its search, ignored");
			return;
		}
		byte result = CheckFee(p, stage, cost);
		if (result != DuelOk)
		{
			c.Send(new FrameWriter().U8(result), 9, 6);
			return;
		}
		ulong fee = (ulong)_stages.Int(stage, "EntryFee");
		if (p.Coin < fee)
		{
			p.Diamond -= DiamondsForCoins(fee - p.Coin);
			p.Coin = 0;
			c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		}
		else
		{
			p.Coin -= fee;
		}
		c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
		d.Paid = true;
		SendQuestion(c, d);
	}

	/// <summary>
	/// 9-2: u8 kind, u8 number (from 1), str question, str A, B, C, u32 the opponent's answer time in ms, u16 its score
	/// (0 wrong), u16 its taunt, u8 opponent gone, u8 sponsor. The options are shuffled; the opponent answers now.
	/// </summary>
	private void SendQuestion(Connection c, Duel d)
	{
		d.Round++;
		d.Answered = false;
		string[] q = DuelQuestions[d.Questions[d.Round - 1]];
		int[] order = new[] { 2, 3, 4 }.OrderBy(i => _duelRandom.Next()).ToArray();
		d.Correct = (byte)(Array.IndexOf(order, 2) + 1);
		bool last = d.Round == d.Rounds;

		bool right = _enemyMode == "right" || _enemyMode == "random" && _duelRandom.Next(5) < 3;
		double seconds = _enemySeconds > 0 ? _enemySeconds : 1.5 + _duelRandom.NextDouble() * Math.Max(0, d.Seconds - 2.5);
		byte enemyAnswer = d.Correct;
		if (!right)
		{
			enemyAnswer = (byte)((d.Correct + _duelRandom.Next(1, 3) - 1) % 3 + 1);
		}
		d.EnemyAnswer = enemyAnswer;
		ushort enemyScore = right ? DuelScore(d.Seconds, seconds, last) : (ushort)0;
		d.EnemyTotal += enemyScore;
		d.EnemyRun = right ? d.EnemyRun + 1 : 0;
		d.EnemyBestRun = Math.Max(d.EnemyBestRun, d.EnemyRun);
		// The opponent taunts on the first question, after the player's taunt, and now and then.
		ushort taunt = d.Round == 1 || d.Taunted || _duelRandom.Next(3) == 0 ? (ushort)_duelRandom.Next(1, 9) : (ushort)0;
		d.Taunted = false;

		c.Send(new FrameWriter()
			.U8(byte.Parse(q[0]))
			.U8((byte)d.Round)
			.Str(q[1]).Str(q[order[0]]).Str(q[order[1]]).Str(q[order[2]])
			.U32((uint)(seconds * 1000))
			.U16(enemyScore)
			.U16(taunt)
			.U8(0)
			.U8((byte)(d.Questions[d.Round - 1] % 4)), 9, 2);
		d.Clock.Restart();
	}

	/// <summary>9-3: u8 answer (1..3, 0 none). Answer 9-3: u8 0 right / 1 wrong, u8 the right option, u16 the score, u8 the opponent's answer.</summary>
	private void OnDuelAnswer(Connection c, FrameReader r)
	{
		byte answer = r.U8();
		Duel d = c.Player.Duel;
		if (d == null || !d.Paid || d.Answered || d.Round == 0)
		{
			c.Log("9-3 with no open question, ignored");
			return;
		}
		d.Answered = true;
		bool right = answer == d.Correct;
		ushort score = right ? DuelScore(d.Seconds, d.Clock.Elapsed.TotalSeconds, d.Round == d.Rounds) : (ushort)0;
		d.PlayerTotal += score;
		d.RightCount += right ? 1 : 0;
		d.Run = right ? d.Run + 1 : 0;
		d.BestRun = Math.Max(d.BestRun, d.Run);
		d.WrongRun = right ? 0 : d.WrongRun + 1;
		d.BestWrongRun = Math.Max(d.BestWrongRun, d.WrongRun);
		c.Send(new FrameWriter().U8((byte)(right ? 0 : 1)).U8(d.Correct).U16(score).U8(d.EnemyAnswer), 9, 3);
	}

	/// <summary>9-4 (no payload): the next question, or after the last round the settlement.</summary>
	private void OnNextQuestion(Connection c, FrameReader r)
	{
		Duel d = c.Player.Duel;
		if (d == null || !d.Paid || !d.Answered || d.Over)
		{
			c.Log("9-4 with the question unanswered or no duel, ignored");
			return;
		}
		if (d.Round < d.Rounds)
		{
			SendQuestion(c, d);
		}
		else
		{
			Settle(c, d);
		}
	}

	/// <summary>9-7 (no payload): the player taunts; the opponent taunts back with the next question.</summary>
	private void OnTaunt(Connection c, FrameReader r)
	{
		Duel d = c.Player.Duel;
		if (d != null && d.Paid && !d.Over)
		{
			d.Taunted = true;
			d.Taunts++;
		}
	}

	/// <summary>
	/// The winner takes both fees and the streak bonus from the loser; a draw returns the fee. Experience: 20 a win, 10
	/// otherwise, times the stage. Sends 3-1 coins (2), diamonds (1), level and experience (5), counts (6), battles (9),
	/// wins (10), winnings (11), right answers (12), title signs (8); then 9-4: u8 best run, u8 1 = a loss, i64 coins
	/// won or lost (the fee counted), u32 experience, u8 bankrupt, u8 opponent stays, u32 its wait ms, u16 its taunt,
	/// u32 the taunt's delay ms, u8 opponent bankrupt.
	/// </summary>
	private void Settle(Connection c, Duel d)
	{
		Player p = c.Player;
		d.Over = true;
		ulong fee = (ulong)_stages.Int(d.Stage, "EntryFee");
		int outcome = d.PlayerTotal.CompareTo(d.EnemyTotal);
		long gold;
		if (outcome > 0)
		{
			ulong won = fee + StreakBonus(fee, d.BestRun);
			p.Coin = Math.Min(Player.CoinMax, p.Coin + fee + won);
			p.WinsCount++;
			p.AccumulateCoin += won;
			gold = (long)won;
		}
		else if (outcome == 0)
		{
			p.Coin = Math.Min(Player.CoinMax, p.Coin + fee);
			gold = 0;
		}
		else
		{
			ulong paid = Math.Min(p.Coin, StreakBonus(fee, d.EnemyBestRun));
			p.Coin -= paid;
			gold = -(long)(fee + paid);
		}
		p.CombatCount++;
		p.CorrectAns += (uint)d.RightCount;
		uint exp = (uint)((outcome > 0 ? 20 : 10) * d.Stage);
		uint diamonds = p.Diamond;
		ushort lv = p.Lv;
		AddExp(p, exp);

		c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
		if (p.Diamond != diamonds)
		{
			c.Send(new FrameWriter().U8(1).U32(p.Diamond), 3, 1);
		}
		c.Send(new FrameWriter().U8(5).U16(p.Lv).U32(p.Exp), 3, 1);
		List<ushort> counts = new List<ushort>();
		int keeperSign = _stages.Int(d.Stage, "CheckSign");
		if (d.Keeper && outcome > 0)
		{
			p.Counts[keeperSign - 1]++;
			counts.Add((ushort)keeperSign);
		}
		if (d.BestRun > p.Counts[RightRunCount - 1])
		{
			p.Counts[RightRunCount - 1] = (ushort)d.BestRun;
			counts.Add(RightRunCount);
		}
		if (d.BestWrongRun > p.Counts[WrongRunCount - 1])
		{
			p.Counts[WrongRunCount - 1] = (ushort)d.BestWrongRun;
			counts.Add(WrongRunCount);
		}
		foreach (ushort id in counts)
		{
			c.Send(new FrameWriter().U8(6).U16(id).U16(p.Counts[id - 1]), 3, 1);
		}
		c.Send(new FrameWriter().U8(9).U32(p.CombatCount), 3, 1);
		c.Send(new FrameWriter().U8(10).U32(p.WinsCount), 3, 1);
		c.Send(new FrameWriter().U8(11).U64(p.AccumulateCoin), 3, 1);
		c.Send(new FrameWriter().U8(12).U32(p.CorrectAns), 3, 1);
		foreach (int index in EarnTitles(p))
		{
			c.Send(new FrameWriter().U8(8).U16((ushort)(index + 1)).U8(p.Signs[index]), 3, 1);
		}

		ushort taunt = (ushort)(outcome < 0 ? 5 : _duelRandom.Next(1, 9));
		bool bankrupt = outcome < 0 && p.Coin == 0;
		c.Send(new FrameWriter()
			.U8((byte)d.BestRun)
			.U8((byte)(gold < 0 ? 1 : 0))
			.U64((ulong)Math.Abs(gold))
			.U32(exp)
			.U8((byte)(bankrupt ? 1 : 0))
			.U8((byte)(d.Keeper ? 0 : 1))
			.U32(30000)
			.U16(taunt)
			.U32(1500)
			.U8(0), 9, 4);
	}

	/// <summary>Experience within the level; each level reached gives its coins and diamonds. The top level keeps at most its NeedExp.</summary>
	private void AddExp(Player p, uint exp)
	{
		p.Exp += exp;
		while (_levels.Has(p.Lv + 1) && p.Exp >= _levels.Int(p.Lv, "NeedExp"))
		{
			p.Exp -= (uint)_levels.Int(p.Lv, "NeedExp");
			p.Lv++;
			p.Coin = Math.Min(Player.CoinMax, p.Coin + (ulong)_levels.Int(p.Lv, "GiveCoin"));
			p.Diamond += (uint)_levels.Int(p.Lv, "GiveDiamond");
		}
		if (!_levels.Has(p.Lv + 1))
		{
			p.Exp = Math.Min(p.Exp, (uint)_levels.Int(p.Lv, "NeedExp"));
		}
	}

	/// <summary>Sets the NameFlag sign of each counted title (kinds 1-6) now earned; returns the sign bytes changed.</summary>
	private SortedSet<int> EarnTitles(Player p)
	{
		SortedSet<int> changed = new SortedSet<int>();
		foreach (int id in _titles.Ids)
		{
			int flag = _titles.Int(id, "NameFlag");
			int need = _titles.Int(id, "AchieveCount");
			int numFlag = _titles.Int(id, "NumFlag");
			long have;
			switch (_titles.Int(id, "Kind"))
			{
				case 1:
					have = p.CombatCount;
					break;
				case 2:
					have = p.WinsCount;
					break;
				case 3:
					have = p.CombatCount - p.WinsCount;
					break;
				case 4:
				case 5:
				case 6:
					have = numFlag > 0 ? p.Counts[numFlag - 1] : -1;
					break;
				default:
					continue;
			}
			int index = (flag - 1) / 8;
			byte bit = (byte)(1 << (flag & 7));
			if (flag > 0 && have >= need && (p.Signs[index] & bit) == 0)
			{
				p.Signs[index] |= bit;
				changed.Add(index);
			}
		}
		return changed;
	}

	private string SetEnemyMode(string[] words)
	{
		double seconds = 0;
		if (words.Length < 2 || words.Length > 3 || words[1] != "random" && words[1] != "right" && words[1] != "wrong"
			|| words.Length == 3 && (!double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds <= 0))
		{
			return "usage: duel-enemy random|right|wrong [SECONDS]";
		}
		_enemyMode = words[1];
		_enemySeconds = seconds;
		return "duel opponents answer: " + _enemyMode + (seconds > 0 ? " in " + seconds + " s" : string.Empty);
	}

	private string ShowDuel(string[] words)
	{
		Player p = words.Length == 2 ? _players.Values.FirstOrDefault(q => q.Account == words[1]) : null;
		if (p == null)
		{
			return "usage: duel ACCOUNT (a known player)";
		}
		Duel d = p.Duel;
		if (d == null)
		{
			return p.Account + ": no duel";
		}
		return string.Format("{0}: stage {1} against {2}, question {3}/{4}{5}, scores {6}:{7}, taunts {8}",
			p.Account, d.Stage, d.Keeper ? "the keeper" : d.EnemyName, d.Round, d.Rounds, d.Over ? " (over)" : d.Paid ? string.Empty : " (fee not paid)",
			d.PlayerTotal, d.EnemyTotal, d.Taunts);
	}

	private string SetDuelExp(string[] words)
	{
		Player p = words.Length == 3 ? _players.Values.FirstOrDefault(q => q.Account == words[1]) : null;
		uint exp;
		if (p == null || !uint.TryParse(words[2], out exp))
		{
			return "usage: duel-exp ACCOUNT EXP (a known player)";
		}
		p.Exp = exp;
		return p.Account + ": Lv " + p.Lv + " exp " + p.Exp;
	}

	private string ResetBattleGuide(string[] words)
	{
		Player p = words.Length == 2 ? _players.Values.FirstOrDefault(q => q.Account == words[1]) : null;
		if (p == null)
		{
			return "usage: duel-guide ACCOUNT (a known player)";
		}
		p.Signs[(BattleGuide - 1) / 8] &= unchecked((byte)~(1 << (BattleGuide & 7)));
		return p.Account + ": the first-fight tutorial shows at the next login";
	}
}

public partial class Player
{
	/// <summary>The duel under way, or the last one (its opponent stays for a rematch); null before the first search.</summary>
	public Duel Duel;
}

/// <summary>One stage duel's state on the server.</summary>
public class Duel
{
	public int Stage;
	public int Rounds;
	public int Seconds;
	/// <summary>The opponent is the stage's keeper (empty FB id): its win count is still short.</summary>
	public bool Keeper;
	public string EnemyFBID = string.Empty;
	public string EnemyName = string.Empty;
	public ushort EnemyTitle;
	public ushort EnemyHead;
	/// <summary>Indexes into the question bank, one a round.</summary>
	public int[] Questions;
	public bool Paid;
	/// <summary>The number of the question sent last (from 1).</summary>
	public int Round;
	public byte Correct;
	public byte EnemyAnswer;
	public bool Answered;
	public bool Taunted;
	public int Taunts;
	public bool Over;
	public readonly Stopwatch Clock = new Stopwatch();
	public uint PlayerTotal;
	public uint EnemyTotal;
	public int RightCount;
	public int Run;
	public int BestRun;
	public int WrongRun;
	public int BestWrongRun;
	public int EnemyRun;
	public int EnemyBestRun;
}
