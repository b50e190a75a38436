// Stand-in for the game's TCP game server: one connection a client, PlayerPacket's frames, one handler a message, players in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class GameServer
{
	private class Handler
	{
		public Action<Connection, FrameReader> Run;
		public bool NeedsCharacter;
	}

	private class ConsoleCommand
	{
		public string Help;
		public Func<string[], string> Run;
	}

	/// <summary>Everything below is touched under this lock only: one message or command at a time.</summary>
	private readonly object _lock = new object();
	private readonly Dictionary<int, Handler> _handlers = new Dictionary<int, Handler>();
	private readonly SortedDictionary<string, ConsoleCommand> _commands = new SortedDictionary<string, ConsoleCommand>();
	private readonly List<Connection> _connections = new List<Connection>();
	private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
	private TcpListener _listener;
	private int _nextConnectionId = 1;
	private uint _nextCardId = 100001;
	private uint _nextMailId = 1;
	private ServerTable _levels;
	private ServerTable _titles;
	private ServerTable _mailTypes;

	public GameServer(string address, int port)
	{
		Address = address;
		Port = port;
		AddCommand("help", "lists the commands", Help);
		AddCommand("status", "connections and players", Status);
		RegisterLogin();
		RegisterPlayerData();
		RegisterDuel();
		RegisterChamber();
		RegisterProfile();
		RegisterShop();
	}

	// Each feature's file (GameServer.<Feature>.cs) registers its messages with On and its commands with AddCommand.
	partial void RegisterDuel();
	partial void RegisterChamber();
	partial void RegisterProfile();
	partial void RegisterShop();

	public string Address { get; private set; }
	public int Port { get; private set; }

	public void Start()
	{
		string dat = Path.Combine(ServerSetup.FindProjectDir(), "Assets", "_ART", "Dat");
		_levels = ServerTable.Load(dat, "level");
		_titles = ServerTable.Load(dat, "name");
		_mailTypes = ServerTable.Load(dat, "mailmsg");
		if (!_levels.Has(1) || !_titles.Has(StartTitle) || !_mailTypes.Has(WelcomeMail))
		{
			Console.WriteLine("[game] the tables lack level 1, title " + StartTitle + " or mail " + WelcomeMail);
		}
		_listener = new TcpListener(IPAddress.Parse(Address), Port);
		_listener.Start();
		Thread accept = new Thread(AcceptLoop);
		accept.IsBackground = true;
		accept.Start();
	}

	public void Stop()
	{
		if (_listener != null)
		{
			_listener.Stop();
		}
		lock (_lock)
		{
			foreach (Connection c in _connections.ToArray())
			{
				c.Close();
			}
		}
	}

	public string Command(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		ConsoleCommand command;
		if (words.Length == 0)
		{
			return string.Empty;
		}
		if (!_commands.TryGetValue(words[0], out command))
		{
			return "unknown command: " + words[0] + " (help lists them)";
		}
		lock (_lock)
		{
			return command.Run(words);
		}
	}

	private void AddCommand(string name, string help, Func<string[], string> run)
	{
		_commands[name] = new ConsoleCommand { Help = help, Run = run };
	}

	private string Help(string[] words)
	{
		return string.Join("\n", _commands.Select(c => c.Key + " - " + c.Value.Help));
	}

	private string Status(string[] words)
	{
		StringBuilder text = new StringBuilder();
		text.AppendFormat("game server {0}:{1}, {2} connection(s), {3} account(s)", Address, Port, _connections.Count, _players.Count);
		foreach (Player p in _players.Values)
		{
			Connection online = _connections.FirstOrDefault(c => c.Player == p);
			text.AppendFormat("\n{0} [{1}] {2}", p.Account, online == null ? "offline" : "#" + online.Id, p.Created ? p.Name : "(no character)");
			if (p.Created)
			{
				ushort remainSec;
				uint capacity = PocketCapacityOf(p);
				uint pocket = p.Pocket(DateTime.Now, capacity, out remainSec);
				text.AppendFormat(" card {0} Lv {1} exp {2} coins {3} diamonds {4} pocket {5}/{6} ({7} s to full)",
					p.CardID, p.Lv, p.Exp, p.Coin, p.Diamond, pocket, capacity, remainSec);
			}
		}
		return text.ToString();
	}

	/// <summary>Registers the handler of request main-sub; by default it needs a logged-in character.</summary>
	private void On(byte main, byte sub, Action<Connection, FrameReader> run, bool needsCharacter = true)
	{
		_handlers[main * 256 + sub] = new Handler { Run = run, NeedsCharacter = needsCharacter };
	}

	private void AcceptLoop()
	{
		while (true)
		{
			Socket socket;
			try
			{
				socket = _listener.AcceptSocket();
			}
			catch (SocketException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (InvalidOperationException)
			{
				return;
			}
			Connection c;
			lock (_lock)
			{
				c = new Connection(_nextConnectionId++, socket);
				_connections.Add(c);
			}
			c.Log("connected from " + socket.RemoteEndPoint);
			Thread serve = new Thread(() => Serve(c));
			serve.IsBackground = true;
			serve.Start();
		}
	}

	private void Serve(Connection c)
	{
		byte[] buffer = new byte[16384];
		FrameSplitter splitter = new FrameSplitter();
		try
		{
			int count;
			while ((count = c.Socket.Receive(buffer)) > 0)
			{
				splitter.Feed(buffer, count);
				byte main;
				byte sub;
				byte[] payload;
				while (splitter.Next(out main, out sub, out payload))
				{
					Dispatch(c, main, sub, payload);
				}
			}
		}
		catch (FormatException e)
		{
			c.Log("misframed, dropped: " + e.Message);
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		lock (_lock)
		{
			_connections.Remove(c);
		}
		c.Close();
		c.Log("closed");
	}

	private void Dispatch(Connection c, byte main, byte sub, byte[] payload)
	{
		lock (_lock)
		{
			Handler handler;
			string kind = "C:" + main + "-" + sub;
			if (!_handlers.TryGetValue(main * 256 + sub, out handler))
			{
				c.Log(kind + " not handled");
				return;
			}
			if (handler.NeedsCharacter && (c.Player == null || !c.Player.Created))
			{
				c.Log(kind + " before login, ignored");
				return;
			}
			c.Log(kind);
			try
			{
				handler.Run(c, new FrameReader(payload));
			}
			catch (FormatException e)
			{
				c.Log(kind + " bad payload, ignored: " + e.Message);
			}
			catch (Exception e)
			{
				c.Log(kind + " failed: " + e);
			}
		}
	}
}

/// <summary>One client's socket and the player it logged in as.</summary>
public class Connection
{
	private readonly object _sendLock = new object();

	public Connection(int id, Socket socket)
	{
		Id = id;
		Socket = socket;
	}

	public int Id { get; private set; }
	public Socket Socket { get; private set; }
	public Player Player;

	public void Send(FrameWriter message, byte main, byte sub)
	{
		byte[] frame = message.ToFrame(main, sub);
		Log("S:" + main + "-" + sub);
		lock (_sendLock)
		{
			try
			{
				Socket.Send(frame);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	/// <summary>No more sending; the client closes its end once it has read what was sent.</summary>
	public void EndSending()
	{
		try
		{
			Socket.Shutdown(SocketShutdown.Send);
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	public void Close()
	{
		Socket.Close();
	}

	public void Log(string text)
	{
		Console.WriteLine("[game] #" + Id + " " + text);
	}
}
