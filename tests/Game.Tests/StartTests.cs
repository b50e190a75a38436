using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void GameLaunchWakesTheStationsAndReadsConfig()
	{
		string dir = TestEnv.NewFolder();
		TestEnv.Start(Path.Combine(dir, "persistent"), Path.Combine(dir, "cache"));
		EngineHost.Run(0.3f);

		Transform objects = App.goObjects.transform;
		Assert.Same(objects.gameObject, MoviePlayer.Instance.gameObject);
		Assert.Same(objects.gameObject, FontStation.Instance.gameObject);
		Assert.Same(objects.gameObject, UIStation.Instance.gameObject);
		Assert.NotNull(objects.GetComponent<CoroutineManager>());
		Assert.NotNull(objects.GetComponent<ResourceStation>());
		Assert.Same(objects.gameObject, GameLaunchTask.Instance.gameObject);

		Assert.Equal(100, AppSettings.MainVersion);
		Assert.Equal(10f, AppSettings.AnswerTime);
		Assert.Equal("Ver 1.0-1", AppSettings.ShowVersion);
		Assert.Equal("http://127.0.0.1:8937/", GameLaunchTask.Instance.FileServerList[0].IP);
		Assert.NotNull(GameLaunchTask.Instance.StartBackGround);
	}
}
