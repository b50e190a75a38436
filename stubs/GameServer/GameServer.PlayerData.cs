// Stand-in for the game server's player-data messages: pocket money (3-4) and finished guides (2-9).
using System;

public partial class GameServer
{
	/// <summary>3-4 type "pocket money" (PlayerControl.eGetPlayerDataType).</summary>
	private const byte GetPocketMoney = 4;
	/// <summary>The guides (UI_Mask.eMaskType Battle, Skill); each one's id is the sign it sets when done.</summary>
	private const ushort FirstGuide = 11;
	private const ushort LastGuide = 12;

	private void RegisterPlayerData()
	{
		On(2, 9, OnGuideDone);
		On(3, 4, OnGetPlayerData);
		AddCommand("player", "player FBID NAME [COINS] [DIAMONDS] [LV]: a known Facebook player whose guides are done", AddPlayer);
	}

	/// <summary>A returning player: its character made, both guides done, the given balances.</summary>
	private string AddPlayer(string[] args)
	{
		if (args.Length < 3)
		{
			return "usage: player FBID NAME [COINS] [DIAMONDS] [LV]";
		}
		Player p = new Player { Account = args[1], AccountType = FacebookAccount };
		CreateCharacter(p, args[2]);
		p.Coin = args.Length > 3 ? ulong.Parse(args[3]) : p.Coin;
		p.Diamond = args.Length > 4 ? uint.Parse(args[4]) : p.Diamond;
		p.Lv = args.Length > 5 ? ushort.Parse(args[5]) : p.Lv;
		for (int sign = FirstGuide; sign <= LastGuide; sign++)
		{
			p.Signs[(sign - 1) / 8] |= (byte)(1 << (sign & 7));
		}
		_players[FacebookAccount + ":" + p.Account] = p;
		return "player " + p.Account + " " + p.Name + ": card " + p.CardID;
	}

	/// <summary>3-4: u8 type. Pocket money: 3-4 (0, u32 coins taken) or (1), then 3-1 type 4 (pocket, seconds to full) and type 2 (coins).</summary>
	private void OnGetPlayerData(Connection c, FrameReader r)
	{
		byte type = r.U8();
		Player p = c.Player;
		DateTime now = DateTime.Now;
		uint capacity = PocketCapacityOf(p);
		uint amount = type == GetPocketMoney ? p.ClaimPocket(now, capacity) : 0;
		if (amount == 0)
		{
			c.Send(new FrameWriter().U8(1), 3, 4);
			return;
		}
		c.Send(new FrameWriter().U8(0).U32(amount), 3, 4);
		ushort remainSec;
		uint pocket = p.Pocket(now, capacity, out remainSec);
		c.Send(new FrameWriter().U8(4).U32(pocket).U16(remainSec), 3, 1);
		c.Send(new FrameWriter().U8(2).U64(p.Coin), 3, 1);
	}

	/// <summary>2-9: u16 guide id, the guide's sign; set, and sent back as 3-1 type 8 (u16 sign byte index, u8 byte).</summary>
	private void OnGuideDone(Connection c, FrameReader r)
	{
		ushort sign = r.U16();
		if (sign < FirstGuide || sign > LastGuide)
		{
			c.Log("unknown guide " + sign);
			return;
		}
		Player p = c.Player;
		int index = (sign - 1) / 8;
		p.Signs[index] |= (byte)(1 << (sign & 7));
		c.Send(new FrameWriter().U8(8).U16((ushort)(index + 1)).U8(p.Signs[index]), 3, 1);
	}
}
