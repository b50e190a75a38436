// Stand-in for the game server's login messages (1-x): log in, create a character, heartbeat, entry choice.
using System;
using System.Linq;

public partial class GameServer
{
	// 1-1 results, as CStr.LoginResult words them.
	private const byte LoginOk = 0;
	private const byte LoginWrongPassword = 1;
	private const byte LoginCannot = 2;
	private const byte LoginInProgress = 3;
	private const byte LoginBadAccount = 6;
	private const byte LoginUpdateApp = 8;
	private const byte LoginSpecialCharacter = 10;

	// 1-3 results, as CStr.CreateRoleResults words them.
	private const byte CreateOk = 0;
	private const byte CreateNameTaken = 1;
	private const byte CreateNameLength = 3;
	private const byte CreateBadGender = 4;
	private const byte CreateBadAge = 5;
	private const byte CreateBadPhone = 6;
	private const byte CreateBadArea = 7;
	private const byte CreateExists = 8;
	private const byte CreateCannot = 9;
	private const byte CreateSpecialCharacter = 10;

	/// <summary>2-1 reason "logged in on another device" (NETWORK_DISCONNECT / CStr.NETWORK_BROKENMSG_001).</summary>
	private const byte KickRelogin = 2;
	/// <summary>Login.AccountType.Facebook: the password is an access token, not checked.</summary>
	private const byte FacebookAccount = 1;
	/// <summary>A new character's title (name table: 初出茅廬, always earned) and mail (mailmsg table: 新手見面禮).</summary>
	private const ushort StartTitle = 1;
	private const ushort WelcomeMail = 1;
	/// <summary>The byte 1-1 carries after the login way (PlayerControl.SendLogin).</summary>
	private const byte LoginKey = 218;

	private void RegisterLogin()
	{
		On(1, 1, OnLogin, false);
		On(1, 2, OnCreateCharacter, false);
		On(1, 3, OnAutoCreateCharacter, false);
		On(1, 8, OnHeartbeat, false);
		On(1, 9, OnSelectEntry);
		On(1, 10, OnFBName);
	}

	/// <summary>1-1: u8 way, u8 218, u8 account type, str account, str password, u32 platform id, str FB name, str device, u8 install state.</summary>
	private void OnLogin(Connection c, FrameReader r)
	{
		byte way = r.U8();
		byte key = r.U8();
		byte type = r.U8();
		string account = r.Str();
		string password = r.Str();
		uint platform = r.U32();
		string fbName = r.Str();
		r.Str();
		r.U8();

		Player player;
		_players.TryGetValue(type + ":" + account, out player);
		byte result = LoginOk;
		if (c.Player != null)
		{
			result = LoginInProgress;
		}
		else if (way > 1 || key != LoginKey || type > 2)
		{
			result = LoginCannot;
		}
		else if (platform / 100000000 != 2 && platform / 100000000 != 3)
		{
			// The platform id is 2 (Android) or 3 (iOS), then the version (AppSettings.GetFtpPlatformID).
			result = LoginUpdateApp;
		}
		else if (account.Length < 4 || account.Length > 32)
		{
			result = LoginBadAccount;
		}
		else if (!account.All(ch => ch < 128 && char.IsLetterOrDigit(ch)))
		{
			result = LoginSpecialCharacter;
		}
		else if (type != FacebookAccount && (password.Length < 4 || player != null && player.Password != password))
		{
			// For a Facebook account 1 means "no such account" and makes the client sign in to Facebook again.
			result = LoginWrongPassword;
		}
		if (result != LoginOk)
		{
			c.Log("login of " + account + " refused: " + result);
			c.Send(new FrameWriter().U8(result), 1, 1);
			return;
		}

		if (player == null)
		{
			player = new Player { Account = account, AccountType = type, Password = type == FacebookAccount ? null : password };
			_players[type + ":" + account] = player;
		}
		if (fbName.Length > 0)
		{
			player.FBName = fbName;
		}
		foreach (Connection other in _connections.Where(o => o != c && o.Player == player))
		{
			other.Send(new FrameWriter().U8(KickRelogin), 2, 1);
			other.Player = null;
			other.EndSending();
		}
		c.Player = player;
		if (!player.Created)
		{
			c.Send(new FrameWriter(), 1, 2);
			return;
		}
		c.Send(new FrameWriter().U8(LoginOk), 1, 1);
		SendEntered(c);
	}

	/// <summary>1-2: str name, u8 gender (0, 1), u8 age, str phone, u8 area (1..22); the same rules as CreateUI, checked again.</summary>
	private void OnCreateCharacter(Connection c, FrameReader r)
	{
		string name = r.Str();
		byte gender = r.U8();
		byte age = r.U8();
		string phone = r.Str();
		byte area = r.U8();

		byte result = CanCreate(c);
		if (result == CreateOk)
		{
			result = CheckPersonalData(name, gender, age, phone, area);
		}
		c.Send(new FrameWriter().U8(result), 1, 3);
		if (result == CreateOk)
		{
			Player p = c.Player;
			p.Gender = gender;
			p.Age = age;
			p.Phone = phone;
			p.Area = area;
			CreateCharacter(p, name);
			SendEntered(c);
		}
	}

	/// <summary>1-3 (no payload): a character with a name of the server's choosing.</summary>
	private void OnAutoCreateCharacter(Connection c, FrameReader r)
	{
		byte result = CanCreate(c);
		c.Send(new FrameWriter().U8(result), 1, 3);
		if (result == CreateOk)
		{
			CreateCharacter(c.Player, null);
			SendEntered(c);
		}
	}

	private byte CheckPersonalData(string name, byte gender, byte age, string phone, byte area)
	{
		if (name.Length < 2 || name.Length > 8)
		{
			return CreateNameLength;
		}
		if (!name.All(char.IsLetterOrDigit))
		{
			return CreateSpecialCharacter;
		}
		if (_players.Values.Any(p => p.Name == name))
		{
			return CreateNameTaken;
		}
		if (gender > 1)
		{
			return CreateBadGender;
		}
		if (age == 0 || age > 120)
		{
			return CreateBadAge;
		}
		if (phone.Length == 0 || phone.Length > 16 || !phone.All(char.IsAsciiDigit))
		{
			return CreateBadPhone;
		}
		return area < 1 || area > 22 ? CreateBadArea : CreateOk;
	}

	private byte CanCreate(Connection c)
	{
		if (c.Player == null)
		{
			return CreateCannot;
		}
		return c.Player.Created ? CreateExists : CreateOk;
	}

	/// <summary>A new character's plain starting data; a null name becomes "玩家" and the card number.</summary>
	private void CreateCharacter(Player p, string name)
	{
		DateTime now = DateTime.Now;
		p.CardID = _nextCardId++;
		p.Name = name ?? "玩家" + p.CardID;
		p.Lv = 1;
		p.Coin = 500;
		p.Diamond = 10;
		p.TitleName = StartTitle;
		// The pocket starts full.
		p.PocketSince = now.AddSeconds(-(double)(PocketCapacityOf(p) * Player.PocketSeconds));
		p.Mails.Add(new Mail { ID = _nextMailId++, TypeID = WelcomeMail, Time = now });
	}

	/// <summary>Login success: 1-4 the player's data first, then what writes into it (time, server, signs, skills, live flag, mails).</summary>
	private void SendEntered(Connection c)
	{
		Player p = c.Player;
		DateTime now = DateTime.Now;
		ushort remainSec;
		uint pocket = p.Pocket(now, PocketCapacityOf(p), out remainSec);
		c.Send(new FrameWriter()
			.U8((byte)(p.AccountType == FacebookAccount ? 2 : 1))
			.U32(p.CardID)
			.Str(p.Name)
			.U8(p.Level)
			.U16(p.Lv)
			.U32(p.Exp)
			.U32(p.Diamond)
			.U64(p.Coin)
			.U32(pocket)
			.U16(remainSec)
			.U32(p.CombatCount)
			.U32(p.WinsCount)
			.U64(p.AccumulateCoin)
			.U32(p.CorrectAns)
			.U32(p.AnsTime)
			.U16(p.TitleName)
			.U16(p.LevelPicID), 1, 4);

		c.Send(new FrameWriter().U16((ushort)now.Year).U8((byte)now.Month).U8((byte)now.Day).U8((byte)now.Hour).U8((byte)now.Minute), 1, 5);
		// Server number and flow (posted with purchases); the MyCard button off, no deposit bonus.
		c.Send(new FrameWriter().U8(1).U8(1), 2, 4);
		c.Send(new FrameWriter().U8(0).U8(0), 2, 6);

		int[] signBytes = Enumerable.Range(0, p.Signs.Length).Where(i => p.Signs[i] != 0).ToArray();
		FrameWriter signs = new FrameWriter().U8(1).U16((ushort)signBytes.Length);
		foreach (int i in signBytes)
		{
			signs.U16((ushort)(i + 1)).U8(p.Signs[i]);
		}
		c.Send(signs, 3, 3);

		int[] countIndexes = Enumerable.Range(0, p.Counts.Length).Where(i => p.Counts[i] != 0).ToArray();
		FrameWriter counts = new FrameWriter().U8(2).U16((ushort)countIndexes.Length);
		foreach (int i in countIndexes)
		{
			counts.U16((ushort)(i + 1)).U16(p.Counts[i]);
		}
		c.Send(counts, 3, 3);

		SendSkillData(c);

		SendLiveFlag(c);

		FrameWriter mails = new FrameWriter().U8(2).U8((byte)Math.Min(p.Mails.Count, 255));
		foreach (Mail m in p.Mails.Take(255))
		{
			mails.U32(m.ID).U16(m.TypeID).U16((ushort)m.Time.Year).U8((byte)m.Time.Month).U8((byte)m.Time.Day).U8((byte)m.Time.Hour).U8((byte)m.Time.Minute);
		}
		c.Send(mails, 8, 1);
	}

	/// <summary>1-8 heartbeat: answered at once.</summary>
	private void OnHeartbeat(Connection c, FrameReader r)
	{
		c.Send(new FrameWriter(), 1, 8);
	}

	/// <summary>1-9: u8 entry (0 the live chamber, 1 the classroom); no answer.</summary>
	private void OnSelectEntry(Connection c, FrameReader r)
	{
		byte entry = r.U8();
		if (entry > 1)
		{
			c.Log("unknown entry " + entry);
			return;
		}
		c.Player.Entry = entry;
		OnEntrySelected(c);
	}

	partial void OnEntrySelected(Connection c);

	/// <summary>1-10: str FB name; no answer.</summary>
	private void OnFBName(Connection c, FrameReader r)
	{
		c.Player.FBName = r.Str();
	}

	private uint PocketCapacityOf(Player p)
	{
		return Player.PocketCapacity(_levels.Int(p.Lv, "PocketMoneyBonus"));
	}
}
