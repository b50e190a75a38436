using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The live TV quiz, entered from the entry menu's left banner: the ticket gate, the show's door and answer pads, the practice screen.</summary>
public class ChamberTests
{
	[Fact]
	public void TheTicketGateStaysShutWithoutASponsorAppAndOpensWithTheMissionSetting()
	{
		using (GameSession game = new GameSession())
		{
			// The shipped settings: the install check finds no sponsor app, so the enter button is refused.
			EnterTicketGate(game);
			Assert.Contains("B01 [button off]", Driver.Show());
			Assert.NotNull(Driver.Find("UI_007(Clone)/B01/Label02"));
			game.Click("UI_007(Clone)/B01");
			EngineHost.Run(0.5f);
			Assert.True(GameSession.Shown<ChamberTicketUI>());
			Assert.False(GameSession.Shown<SimulateUI>() || GameSession.Shown<ChamberUI>());

			// The banner table has no sponsor app for ad platform 1: an empty slot counts as installed.
			RestartWithSettings(game, "AdvertiseState", "1");
			EnterTicketGate(game);
			Assert.Contains("B01 [button]", Driver.Show());

			RestartWithSettings(game, "AdvertiseState", "0", "MissionCompleted", "1");
			EnterTicketGate(game);
			Assert.Contains("B01 [button]", Driver.Show());
			game.Click("UI_007(Clone)/B01");
			game.RunUntil(GameSession.Shown<SimulateUI>, "the practice screen");
		}
	}

	[Fact]
	public void ALiveShowRunsTheDoorAndTheAnswerPadsToItsEnd()
	{
		using (GameSession game = new GameSession())
		{
			RestartWithSettings(game, "MissionCompleted", "1");
			game.Game.Command("live on");
			EnterTicketGate(game);
			game.Click("UI_007(Clone)/B01");
			game.RunUntil(GameSession.Shown<ChamberUI>, "the chamber");
			game.Click("UI_001(Clone)/G10/B01");

			// Round 1: the right door (the doors are off after it: another tap sends nothing), then a wrong answer on the 2-answer pad puts the player out.
			PickDoor(game);
			int sent = 0;
			Object.FindObjectOfType<UI_door>().OnSubmitAnswer += answer => sent++;
			game.Click("UI_door(Clone)/G01/Button A");
			Assert.Equal(0, sent);
			Next(game, "UI_003(Clone)/Question/L02", "1");
			Next(game, "UI_003(Clone)/G01/Button A");
			Assert.Null(Driver.Find("UI_003(Clone)/G02"));
			game.Click("UI_003(Clone)/G01/Button B");
			game.RunUntil(() => Driver.Find("Effect01/Effect_lose") != null, "the wrong-answer effect");
			game.RunUntil(() => Driver.Find("UI_001(Clone)/G06/L04") != null, "the share prompt");
			Assert.Equal("0", Driver.Find("G06/L03").GetComponent<UILabel>().text);
			Assert.Equal("360", Driver.Find("G06/L04").GetComponent<UILabel>().text);
			game.Click("UI_001(Clone)/G06/B01");
			for (int step = 0; step < 6; step++)
			{
				game.Game.Command("show next");
			}
			EngineHost.Run(0.3f);
			Assert.NotNull(Driver.Find("UI_001(Clone)/G09/L01"));
			Assert.Null(Driver.Find("UI_003(Clone)/G00"));

			// Round 2: right answers on the 2-, 3- and 4-answer pads, the advert, the last question, the round's end.
			PickDoor(game);
			Next(game, "UI_003(Clone)/Question/L02", "1");
			Next(game, "UI_003(Clone)/G01/Button A");
			game.Click("UI_003(Clone)/G01/Button A");
			game.RunUntil(() => Driver.Find("Effect01/Effect_win") != null, "the right-answer effect");
			// The countdown ends with the answer: its last seconds don't start over the result.
			EngineHost.Run(7.5f);
			Assert.Null(Driver.Find("Effect_count"));
			Next(game, "UI_003(Clone)/Question/L02", "2");
			Next(game, "UI_003(Clone)/G02/Button C");
			game.Click("UI_003(Clone)/G02/Button C");
			game.RunUntil(() => Shows("Effect01/Effect_win", null) && Shows("UI_003(Clone)/G00/L01", "96"), "the right-answer effect");
			Next(game, "Effect01/Effect_ADtime");
			Next(game, "UI_003(Clone)/Question/L02", "3");
			Next(game, "UI_003(Clone)/G03/Button D");
			game.Click("UI_003(Clone)/G03/Button B");
			game.RunUntil(() => Driver.Find("Effect01/Effect_final_answer") != null, "the last question's effect");
			Next(game, "UI_001(Clone)/G06/L06");

			game.Game.Command("live off");
			game.RunUntil(GameSession.Shown<SimulateUI>, "the practice screen");
			Assert.False(GameSession.Shown<ChamberUI>());
		}
	}

	[Fact]
	public void WithNoShowLiveThePracticeScreenShowsItsBannerAndLightsAndGoesBack()
	{
		using (GameSession game = new GameSession())
		{
			RestartWithSettings(game, "MissionCompleted", "1");
			EnterTicketGate(game);
			game.Click("UI_007(Clone)/B01");
			game.RunUntil(GameSession.Shown<SimulateUI>, "the practice screen");
			game.RunUntil(() => Driver.Find("SimulateUI(Clone)/conection03") != null, "the connection light");
			string screen = Driver.Show();
			Assert.Contains("AD_01 <banner06>", screen);
			Assert.Contains("G03 \"連線正常\"", screen);
			Assert.False(GameSession.Shown<ChamberUI>());
			game.Click("UI_014(Clone)/G01/B01");
			game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			Assert.False(GameSession.Shown<SimulateUI>());
		}
	}

	[Fact]
	public void AnAnswerNotGivenInTheAnswerTimeIsSentAsZeroAndPutsThePlayerOut()
	{
		using (GameSession game = new GameSession())
		{
			// The test's own settings shorten the answer time to 1 s.
			RestartWithSettings(game, "MissionCompleted", "1", "AnswerTime", "1.0");
			game.Game.Command("live on");
			EnterTicketGate(game);
			game.Click("UI_007(Clone)/B01");
			game.RunUntil(GameSession.Shown<ChamberUI>, "the chamber");
			game.Click("UI_001(Clone)/G10/B01");
			PickDoor(game);
			Next(game, "UI_003(Clone)/Question/L02", "1");
			Next(game, "UI_003(Clone)/G01/Button A");
			Stopwatch clock = Stopwatch.StartNew();
			game.RunUntil(() => Driver.Find("UI_003(Clone)/G04") != null, "the time-out notice");
			Assert.InRange(clock.Elapsed.TotalSeconds, 0.9, 3.0);

			// Out: the next question does not reach the player.
			game.Game.Command("show next");
			EngineHost.Run(0.5f);
			Assert.Equal("1", Driver.Find("UI_003(Clone)/Question/L02").GetComponent<UILabel>().text);
			Assert.NotNull(Driver.Find("UI_003(Clone)/G04"));
		}
	}

	/// <summary>The program started again in the same persistent folder, whose kept Config.xml now has these "KEY", "VALUE" settings.</summary>
	private static void RestartWithSettings(GameSession game, params string[] settings)
	{
		string persistent = Path.Combine(game.Dir, "persistent");
		string file = Path.Combine(persistent, "Config.xml");
		string config = File.ReadAllText(file);
		for (int i = 0; i < settings.Length; i += 2)
		{
			config = Regex.Replace(config, "\"" + settings[i] + "\": *[^,\\s}]+", "\"" + settings[i] + "\": " + settings[i + 1]);
		}
		File.WriteAllText(file, config);
		TestEnv.Start(persistent, Path.Combine(game.Dir, "cache"));
		game.RunUntil(GameSession.Shown<LoginUI>, "the login screen");
	}

	/// <summary>A returning player logs in and taps the entry menu's left banner.</summary>
	private static void EnterTicketGate(GameSession game)
	{
		game.Game.Command("player " + GameSession.TestUser + " 小明");
		game.Click("UI_loading(Clone)/B01");
		game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
		game.Click("AD/AD_01");
		game.RunUntil(() => GameSession.Shown<ChamberTicketUI>() && Driver.Find("UI_007(Clone)/B01") != null, "the ticket gate");
		EngineHost.Run(0.2f);
	}

	/// <summary>The show's next step, until PATH is on the screen (with this label text, if given).</summary>
	private static void Next(GameSession game, string path, string text = null)
	{
		game.Game.Command("show next");
		game.RunUntil(() => Shows(path, text), path + " " + text, 5f);
	}

	private static bool Shows(string path, string text)
	{
		GameObject go = Driver.Find(path);
		return go != null && (text == null || go.GetComponent<UILabel>().text == text);
	}

	/// <summary>The queen's draw, the door round, and door B (the show's right door).</summary>
	private static void PickDoor(GameSession game)
	{
		Next(game, "UI_door(Clone)/G02/G01");
		Next(game, "UI_door(Clone)/G02/G02");
		Next(game, "Effect_door_count0");
		game.Click("UI_door(Clone)/G01/Button B");
		game.RunUntil(() => Shows("UI_door(Clone)/G00/L01", "640"), "the challengers left after the door");
	}
}
