// Runs the game like a phone would: folders set, GameLaunch started, frames in real time, commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string projectDir = FindProjectDir();
		string persistent = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Console.WriteLine("persistentDataPath: " + persistent);
		// The cache folder sits beside the persistent one: /tmp/g gives /tmp/g/../g-cache, which
		// is /tmp/g-cache.
		Driver.Start(projectDir, persistent, Path.Combine(persistent, "..", Path.GetFileName(persistent) + "-cache"));

		BlockingCollection<string> commands = new BlockingCollection<string>();
		// ReadLine blocks, so a background thread queues input lines while the main thread runs
		// frames; when input ends, the thread completes the queue.
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				commands.Add(line);
			}
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		// Queued commands run before any frame, one per pass, and a 1/60 s frame runs only when
		// none is waiting. The loop ends on quit, when Execute returns false, or once input has
		// ended and the queue is empty.
		while (!EngineHost.QuitRequested)
		{
			string command;
			if (commands.TryTake(out command))
			{
				if (!Driver.Execute(command))
				{
					break;
				}
				continue;
			}
			if (commands.IsCompleted)
			{
				break;
			}
			EngineHost.Run(1f / 60f);
		}
		return 0;
	}

	private static string FindProjectDir()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir ?? Directory.GetCurrentDirectory();
	}
}
