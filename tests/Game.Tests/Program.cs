using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestEnv
{
	public static string ProjectDir
	{
		get
		{
			string dir = System.AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Game.csproj")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			return dir;
		}
	}

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// Starts the program as a phone would, in a fresh app: the game's own statics outlive the
	/// scene in one process, so the last start's scene goes first and then its statics.
	/// </summary>
	public static GameObject Start(string persistent, string cache)
	{
		EngineHost.Reset();
		typeof(UnitySingletonPersistent<GameEventManager>).GetField("_applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(LoadingUIModel).GetField("_view", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(DownloadModel).GetField("_view", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		ClientTask.DestroyInstance();
		Login.DestroyInstance();
		return Driver.Start(ProjectDir, persistent, cache);
	}
}
