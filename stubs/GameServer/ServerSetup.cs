// Reads the two server addresses from the game's own Resources, so no address is written in code.
using System;
using System.IO;
using LitJson;

public static class ServerSetup
{
	public const int GamePort = 8936;

	public static string FindProjectDir()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir ?? Directory.GetCurrentDirectory();
	}

	/// <summary>The "IP" of the first entry of Resources/NAME.xml.</summary>
	public static string ReadAddress(string assets, string name)
	{
		JsonData list = JsonMapper.ToObject(File.ReadAllText(Path.Combine(assets, "Resources", name + ".xml")));
		return (string)list[0]["IP"];
	}

	public static FileServer StartFileServer(string assets)
	{
		string[] hostPort = ReadAddress(assets, "FileIP").Split(':');
		FileServer server = new FileServer(Path.Combine(assets, "_ART"), hostPort[0], int.Parse(hostPort[1]));
		server.Start();
		return server;
	}

	public static GameServer StartGameServer(string assets)
	{
		GameServer server = new GameServer(ReadAddress(assets, "GameIP"), GamePort);
		server.Start();
		return server;
	}
}
