// Stand-in for the game's HTTP file server (being written).
public class FileServer
{
	public FileServer(string artRoot, string host, int port)
	{
		BaseUrl = "http://" + host + ":" + port + "/";
	}

	public string BaseUrl { get; private set; }

	public void Start()
	{
	}

	public void Stop()
	{
	}
}
