// Starts the stand-ins of the file server and the game server on the addresses that FileIP.xml and GameIP.xml name.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		string assets = Path.Combine(ServerSetup.FindProjectDir(), "Assets");
		if (args.Length > 0 && args[0] == "--make-packs")
		{
			PackMaker.Make(assets);
			return 0;
		}
		FileServer files = ServerSetup.StartFileServer(assets);
		GameServer game = ServerSetup.StartGameServer(assets);
		Console.WriteLine("file server: " + files.BaseUrl + "  game server: " + game.Address + ":" + game.Port);
		Console.WriteLine("commands: quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
			{
				break;
			}
			if (line.Length > 0)
			{
				Console.WriteLine(game.Command(line));
			}
		}
		if (line == null)
		{
			Thread.Sleep(Timeout.Infinite);
		}
		game.Stop();
		files.Stop();
		return 0;
	}
}
