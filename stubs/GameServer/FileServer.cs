// Stand-in for the game's HTTP file server: answers GET QueenChamber/<MainVersion>/Android/<path> on loopback from _ART.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class FileServer
{
	private readonly ArtContent _content;
	private readonly string _resources;
	private HttpListener _listener;

	public FileServer(string artRoot, string host, int port)
	{
		BaseUrl = "http://" + host + ":" + port + "/";
		_content = new ArtContent(artRoot);
		_resources = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(artRoot).TrimEnd('/', '\\')), "Resources");
	}

	public string BaseUrl { get; private set; }

	public void Start()
	{
		_listener = new HttpListener();
		_listener.Prefixes.Add(BaseUrl);
		_listener.Start();
		HttpListener listener = _listener;
		Thread thread = new Thread(() => Serve(listener));
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		if (_listener != null)
		{
			_listener.Close();
			_listener = null;
		}
	}

	private void Serve(HttpListener listener)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Answer(context));
		}
	}

	private void Answer(HttpListenerContext context)
	{
		int status = 200;
		byte[] body = null;
		try
		{
			// QueenChamber/<MainVersion>/Android/<path>; the query string is not part of AbsolutePath.
			string[] parts = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/').Split(new[] { '/' }, 4);
			if (context.Request.HttpMethod == "GET" && parts.Length == 4 && parts[0] == "QueenChamber" && parts[2] == "Android")
			{
				body = Content(parts[3]);
			}
			if (body == null)
			{
				status = 404;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("file server: " + context.Request.Url.AbsolutePath + ": " + e.Message);
			status = 500;
		}
		try
		{
			context.Response.StatusCode = status;
			body = body ?? Encoding.UTF8.GetBytes(status == 404 ? "Not Found" : "Server Error");
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
			// The client went away.
		}
	}

	private byte[] Content(string path)
	{
		switch (path)
		{
			case "UpdateList.aspx":
				return Encoding.UTF8.GetBytes(_content.Version.ToString());
			case "UpdateList.xml":
				return Encoding.UTF8.GetBytes(_content.UpdateList());
			case "Config.xml":
			case "GameIP.xml":
				return File.ReadAllBytes(Path.Combine(_resources, path));
			default:
				return _content.Transport(path);
		}
	}
}
