using System.IO;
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
}
