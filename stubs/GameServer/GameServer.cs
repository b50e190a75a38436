// Stand-in for the game's TCP game server (being written).
public class GameServer
{
	public GameServer(string address, int port)
	{
		Address = address;
		Port = port;
	}

	public string Address { get; private set; }
	public int Port { get; private set; }

	public void Start()
	{
	}

	public void Stop()
	{
	}

	public string Command(string line)
	{
		return "unknown command: " + line;
	}
}
