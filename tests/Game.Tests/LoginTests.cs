/*
 * Tests login, account creation, pocket money and losing the connection against a local game
 * server, driven through the UI. Each test opens a GameSession, which starts the login screen with
 * a server behind it. The local Text helper fails with the screen dump when a label path is
 * missing. The disconnect tests either open a second raw TCP connection or stop the server
 * outright.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LoginTests
{
	private static string Text(string path)
	{
		GameObject go = Driver.Find(path);
		Assert.True(go != null, "nothing at " + path + "\n" + Driver.Show());
		return go.GetComponent<UILabel>().text;
	}

	[Fact]
	public void AReturningPlayerLogsInToTheMainMenu()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(coins: 1234, diamonds: 56);
			game.RunUntil(GameSession.Shown<MainTitleUI>, "the top bar");
			string screen = Driver.Show();
			// Driver.Show() quotes label texts, so these checks match whole label values rather
			// than substrings of longer numbers.
			Assert.Contains("\"小明\"", screen);
			Assert.Contains("\"1234\"", screen);
			Assert.Contains("\"56\"", screen);
		}
	}

	[Fact]
	public void ANewPlayerFillsInTheCreatePagesAndGoesOnToTheEntryMenu()
	{
		using (GameSession game = new GameSession())
		{
			game.Click("UI_loading(Clone)/B01");
			game.RunUntil(GameSession.Shown<CreateUI>, "the create pages");
			// The service terms, the personal-data terms and the rules, each agreed to.
			game.Click("UI_001(Clone)/G01/B02");
			game.Click("UI_001(Clone)/G02/B02");
			game.Click("UI_001(Clone)/G03/B02");
			game.Click("G04/G05/S00");
			game.Click("G04/G01/G02/Button");
			game.Click("G04/G02/Button_woman");
			game.Type("G04/G01/G03/L02", "25");
			game.Type("G04/G01/G04/L02", "0912345678");
			game.Click("G04/G01/G05/Button");
			game.Click("G04/G03/Button/B15");

			game.Click("G04/B02");
			// Submitting with the name empty is refused with a message that must be closed before
			// the form can be used again.
			Assert.Equal("請完整填寫個人資料", Text("UI_005(Clone)/L01"));
			game.Click("UI_005(Clone)/B01(Clone)");
			game.Type("G04/G01/G01/L02", "華");
			game.Click("G04/B02");
			// A one-character name is refused, because at least 2 characters are required.
			Assert.Equal("名稱至少需要2個字", Text("UI_005(Clone)/L01"));
			game.Click("UI_005(Clone)/B01(Clone)");
			game.Type("G04/G01/G01/L02", "小華");
			game.Click("G04/B02");
			Assert.Equal("確認送出個人資料？", Text("UI_001(Clone)/G05"));

			game.Click("UI_001(Clone)/G05/B02");
			game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			// The server's status shows the new character with a card, confirming it was created
			// there and not only on the client.
			Assert.Contains(GameSession.TestUser + " [#1] 小華 card", game.Game.Command("status"));
		}
	}

	[Fact]
	public void PocketMoneyGoesIntoTheCoinsAndTheCountdownRuns()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(coins: 500);
			game.RunUntil(GameSession.Shown<MainTitleUI>, "the top bar");
			// A new character's pocket starts full: 30 coins at level 1.
			Assert.Equal("30/30", Text("UI_main(Clone)/B02/L02"));
			Assert.Equal("00:00", Text("UI_main(Clone)/B02/L03"));

			game.Click("UI_main(Clone)/B02");
			// Collecting adds the 30 coins, 500 becoming 530, and empties the pocket.
			game.RunUntil(() => Text("coin/L01") == "530", "the coins to rise");
			Assert.Equal("0/30", Text("UI_main(Clone)/B02/L02"));
			string countdown = Text("UI_main(Clone)/B02/L03");
			// The refill countdown starts at 30:00 but may already have ticked a few seconds
			// before the label is read.
			Assert.Matches("^(30:00|29:5[0-9])$", countdown);
			game.RunUntil(() => Text("UI_main(Clone)/B02/L03") != countdown, "the countdown to run", 3f);
		}
	}

	[Fact]
	public void ASecondLoginOfTheAccountSendsTheFirstBackToTheLoginScreen()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu();
			// Another phone logs in to the same Facebook account, as C:1-1 carries it.
			using (TcpClient other = new TcpClient(game.Game.Address, game.Game.Port))
			{
				// A raw login frame for the same account is built by hand and sent as command 1-1.
				// The server then drops the earlier connection.
				byte[] login = new FrameWriter().U8(0).U8(218).U8((byte)Login.AccountType.Facebook).Str(GameSession.TestUser).Str("token")
					.U32((uint)AppSettings.GetFtpPlatformID()).Str("").Str("").U8(0).ToFrame(1, 1);
				other.GetStream().Write(login, 0, login.Length);
				game.RunUntil(GameSession.Shown<LoginUI>, "the login screen");
			}
			Assert.Contains("\"您的帳號已在其他裝置登入，連線已中斷\"", Driver.Show());
		}
	}

	[Fact]
	public void AStoppedServerSendsThePlayerToTheLoginScreenAndALaterLoginGetsBackIn()
	{
		using (GameSession game = new GameSession())
		{
			// The clock starts before the login, so its reading is never shorter than the time
			// since the client's login request.
			Stopwatch sinceLogin = Stopwatch.StartNew();
			game.LoginToMainMenu();
			// Off the chamber screen, ClientTask takes a dropped player back to the login screen (CommonUI's reconnect notice waits on the chamber only).
			game.Game.Stop();
			game.RunUntil(GameSession.Shown<LoginUI>, "the login screen", 5f);

			GameServer again = ServerSetup.StartGameServer(Path.Combine(TestEnv.ProjectDir, "Assets"));
			try
			{
				again.Command("player " + GameSession.TestUser + " 小明");
				// Login.DoLogin takes a new request 3 seconds after the last one (made a frame or two after the clock started).
				game.RunUntil(() => sinceLogin.Elapsed.TotalSeconds > 3.5, "a new login to be taken");
				game.Click("UI_loading(Clone)/B01");
				game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			}
			finally
			{
				// The second server is stopped even when a wait fails, so no server outlives the
				// test.
				again.Stop();
			}
		}
	}
}
