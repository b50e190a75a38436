/*
 * Starts the program in fresh folders and checks three things: that launch put its singletons on
 * App.goObjects, that it read the settings, and that GameLaunchTask's idle-quit timer still runs
 * after a pause, a resume and a second pause. The timer thread is read from a private field by
 * reflection.
 */
using System.IO;
using System.Reflection;
using System.Threading;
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

		// These values come from the config read at launch; the first file server must be the
		// local address.
		Assert.Equal(100, AppSettings.MainVersion);
		Assert.Equal(10f, AppSettings.AnswerTime);
		Assert.Equal("Ver 1.0-1", AppSettings.ShowVersion);
		Assert.Equal("http://127.0.0.1:8937/", GameLaunchTask.Instance.FileServerList[0].IP);
		Assert.NotNull(GameLaunchTask.Instance.StartBackGround);

		// Background, foreground, background again: the idle-quit timer runs after the second pause too.
		foreach (bool pause in new[] { true, false, true })
		{
			EngineHost.SendToAll("OnApplicationPause", pause);
			EngineHost.Run(0.1f);
		}
		Thread timer = (Thread)typeof(GameLaunchTask).GetField("_appBackGroundQuitThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameLaunchTask.Instance);
		// The timer's state is read before the final resume, and the resume is sent before the
		// assert, so the app leaves the pause even when the check fails.
		bool running = timer != null && timer.IsAlive;
		EngineHost.SendToAll("OnApplicationPause", false);
		Assert.True(running, "no idle-quit timer after the second pause");
	}
}
