using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The program run from its start with both servers in-process, driven by taps as in examples/Launch.</summary>
public sealed class GameSession : IDisposable
{
	/// <summary>The Facebook stand-in's one test user.</summary>
	public const string TestUser = "100000000000001";

	public readonly string Dir = TestEnv.NewFolder();
	public readonly FileServer Files;
	public readonly GameServer Game;

	public GameSession()
	{
		string assets = Path.Combine(TestEnv.ProjectDir, "Assets");
		Files = ServerSetup.StartFileServer(assets);
		Game = ServerSetup.StartGameServer(assets);
		TestEnv.Start(Path.Combine(Dir, "persistent"), Path.Combine(Dir, "cache"));
		RunUntil(Shown<LoginUI>, "the login screen");
	}

	/// <summary>The screen is up: registered, shown and built from its view.</summary>
	public static bool Shown<T>() where T : UIController
	{
		return UIStation.Exist<T>() && UIStation.Class<T>().Visible && UIStation.Class<T>().HasPrefabObject;
	}

	/// <summary>Runs frames until the condition holds; fails after the timeout.</summary>
	public void RunUntil(Func<bool> condition, string what, float seconds = 30f)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + Driver.Show());
			EngineHost.Run(0.05f);
		}
	}

	public void Click(string path)
	{
		Assert.True(Driver.Click(path), "nothing to tap at " + path + "\n" + Driver.Show());
		EngineHost.Run(0.1f);
	}

	public void Type(string path, string text)
	{
		Assert.True(Driver.Type(path, text), "no input at " + path + "\n" + Driver.Show());
		EngineHost.Run(0.1f);
	}

	/// <summary>A returning player (guides done) logs in with the Facebook button and enters the classroom.</summary>
	public void LoginToMainMenu(ulong coins = 500, uint diamonds = 10, ushort lv = 1)
	{
		Game.Command("player " + TestUser + " 小明 " + coins + " " + diamonds + " " + lv);
		Click("UI_loading(Clone)/B01");
		RunUntil(Shown<SelectEntryUI>, "the entry menu");
		Click("AD/AD_02");
		RunUntil(Shown<MainMenuUI>, "the main menu");
	}

	public void Dispose()
	{
		Game.Stop();
		Files.Stop();
	}
}
