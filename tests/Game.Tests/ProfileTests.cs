/*
 * Drives the profile, title, head-icon, mailbox, ranking and coin-exchange screens through a full
 * GameSession per test. The game server's "player" and "give" commands set the account's coins,
 * diamonds, level, counts and mail, either before login or while the player is in. Small helpers
 * read label text and sprite names by scene path and fail with a screen dump. Toast clears any
 * earlier floating message before it triggers a new one. Several tests call PlayerControl's send
 * methods directly to check the server's refusals apart from the client's own checks, then read
 * the outcome back through Data.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
	/// <summary>
	/// The id the game server's commands address; the profile test shows it is also the sprite name
	/// of the player's own portrait.
	/// </summary>
	const string Me = GameSession.TestUser;

	static string Text(string path)
	{
		GameObject go = Driver.Find(path);
		// Asserting before GetComponent turns a missing object into a failure that prints the
		// whole screen, not a null reference.
		Assert.True(go != null, "nothing at " + path + "\n" + Driver.Show());
		return go.GetComponent<UILabel>().text;
	}

	static string Sprite(string path)
	{
		GameObject go = Driver.Find(path);
		Assert.True(go != null, "nothing at " + path + "\n" + Driver.Show());
		return go.GetComponent<UISprite>().spriteName;
	}

	static void Give(GameSession game, string what)
	{
		// The command's reply must contain "given", so a refused or mistyped gift fails here
		// rather than later as a timeout.
		Assert.Contains("given", game.Game.Command("give " + Me + " " + what));
	}

	/// <summary>As GameSession.LoginToMainMenu, with the server's gifts made before the login carries them.</summary>
	static void LoginWith(GameSession game, ulong coins, uint diamonds, params string[] gifts)
	{
		game.Game.Command("player " + Me + " 小明 " + coins + " " + diamonds);
		foreach (string gift in gifts)
		{
			Give(game, gift);
		}
		game.Click("UI_loading(Clone)/B01");
		game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
		game.Click("AD/AD_02");
		game.RunUntil(GameSession.Shown<MainMenuUI>, "the main menu");
	}

	/// <summary>The action brings up the floating message; one still up (or hidden but not yet unloaded) would swallow it, so it goes first.</summary>
	static void Toast(GameSession game, System.Action action, string text)
	{
		// Waits at most 5 s; MessageUI not being registered at all, or being registered with its
		// view already unloaded, both count as gone.
		game.RunUntil(() => !UIStation.Exist<MessageUI>() || !UIStation.Class<MessageUI>().HasPrefabObject, "the last message to go", 5f);
		action();
		game.RunUntil(() => GameSession.Shown<MessageUI>() && Text("UI_027(Clone)/L01") == text, "the message " + text);
	}

	static void Open<T>(GameSession game, string button) where T : UIController
	{
		game.Click(button);
		game.RunUntil(GameSession.Shown<T>, typeof(T).Name);
	}

	static PlayerData Data
	{
		// Read fresh on every access, so it follows whatever PlayerControl.CurrentControl is at
		// that moment rather than holding one PlayerData.
		get { return PlayerControl.CurrentControl.PlayerData; }
	}

	[Fact]
	public void TheProfileShowsTheServersRecordAndLeadsToTitlesMailAndHeadIcons()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(1234, 56, 3);
			// The record is given after login, so the test waits for CorrectAns before opening the
			// profile; its four numbers show up as 12 fights, 3 wins, 30 right answers and a 5000
			// prize.
			Give(game, "record 12 3 30 5000");
			game.RunUntil(() => Data.CorrectAns == 30, "the record");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");

			Assert.Equal("測試玩家", Text("UI_019(Clone)/G01/name"));
			Assert.Equal("[ffe486]等級[-] 3", Text("G01/GameObject/L01"));
			Assert.Equal("[ffe486]經驗[-] 0%", Text("G01/GameObject/L08"));
			Assert.Equal("[ffe486]戰績 [-]12戰  3勝", Text("G01/GameObject/L02"));
			// 3 wins out of 12 fights is 25.0%, shown with one decimal.
			Assert.Equal("[ffe486]勝率 [-]25.0%", Text("G01/GameObject/L09"));
			Assert.Equal("[ffe486]累積獎金 [-]5000", Text("G01/GameObject/L03"));
			Assert.Equal("[ffe486]答對題數 [-]30", Text("G01/GameObject/L04"));
			Assert.Equal("[ffe486]學號 [-]" + Data.CardID, Text("G01/GameObject/L10"));
			Assert.Equal("初出茅廬", Text("UI_019(Clone)/G01/title"));
			Assert.Equal("title_01", Sprite("UI_019(Clone)/G01/icon_title"));
			Assert.Equal(Me, Sprite("UI_019(Clone)/G01/player"));

			// Each pair opens a sub-screen from the profile and comes back through its back
			// button, so every sub-screen is checked to return to the profile.
			Open<TitleNameUI>(game, "UI_019(Clone)/G01/B01");
			Open<PlayerInfoUI>(game, "UI_023(Clone)/B00");
			Open<MailBoxUI>(game, "UI_019(Clone)/G01/B02");
			Open<PlayerInfoUI>(game, "UI_020(Clone)/B03");
			Open<ChangeHeadIconUI>(game, "UI_019(Clone)/G01/B04");
			Open<PlayerInfoUI>(game, "UI_head(Clone)/B00");
			Open<MainMenuUI>(game, "UI_019(Clone)/B03");
		}
	}

	[Fact]
	public void AnEarnedTitleIsWornAndAnUnearnedOneCannotBe()
	{
		using (GameSession game = new GameSession())
		{
			// 12 fights with 1 win: the 旗開得勝 row is earned, while the 身經百戰 row is still covered.
			LoginWith(game, 500, 10, "record 12 1 0 0");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");
			Open<TitleNameUI>(game, "UI_019(Clone)/G01/B01");

			Assert.Equal("身經百戰", Text("UI_023(Clone)/Drag/G02/4/L01"));
			// Tapping an unearned title's cover selects it but leaves the wear button disabled,
			// showing its 尚未獲得 label.
			game.Click("UI_023(Clone)/Drag/G02/4/Black");
			Assert.Equal("尚未獲得", Text("UI_023(Clone)/B01/Label"));
			Assert.False(Driver.Find("UI_023(Clone)/B01").GetComponent<UIButton>().isEnabled);

			Assert.Equal("旗開得勝", Text("UI_023(Clone)/Drag/G02/2/L01"));
			game.Click("UI_023(Clone)/Drag/G02/2");
			Assert.Equal("贏得第1場對戰。", Text("UI_023(Clone)/L01"));
			Toast(game, () => game.Click("UI_023(Clone)/B01"), "更換稱號成功");
			// Once worn, the title moves to row 0, the worn-title slot.
			Assert.Equal("旗開得勝", Text("UI_023(Clone)/Drag/G02/0/L01"));

			Open<PlayerInfoUI>(game, "UI_023(Clone)/B00");
			Assert.Equal("旗開得勝", Text("UI_019(Clone)/G01/title"));
			Assert.Equal("title_04", Sprite("UI_019(Clone)/G01/icon_title"));
		}
	}

	[Fact]
	public void EachTitleKindIsEarnedFromItsOwnCountOnBothSides()
	{
		using (GameSession game = new GameSession())
		{
			// Fights 10, wins 1, losses 9; right-answer run 3 (sign 31); bit sign 41 (元老玩家).
			LoginWith(game, 500, 10, "record 10 1 0 0", "count 31 3", "sign 41");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");
			Open<TitleNameUI>(game, "UI_019(Clone)/G01/B01");

			// The worn title, then the earned ones by id, then the rest (covered).
			string[] rows = { "初出茅廬", "小試身手", "旗開得勝", "屢敗屢戰", "連對三題", "元老玩家", "身經百戰" };
			// Only the last row, 身經百戰, has a Black cover; every earlier row is either worn or
			// earned.
			for (int i = 0; i < rows.Length; i++)
			{
				Assert.Equal(rows[i], Text("UI_023(Clone)/Drag/G02/" + i + "/L01"));
				Assert.Equal(i == 6, Driver.Find("UI_023(Clone)/Drag/G02/" + i + "/Black") != null);
			}

			// The server's own check: the unearned one of each kind is refused (the level ranking marks their answers' end).
			foreach (ushort title in new ushort[] { 3, 5, 8, 10, 17 })
			{
				// Sent directly, past the title screen's disabled button, so only the server
				// decides.
				PlayerControl.CurrentControl.Send_ChangeTitleName(title);
			}
			// Clearing first makes the wait below end on the new ranking reply, not on a list left
			// over from login.
			Data.m_LevelRanking.Clear();
			PlayerControl.CurrentControl.Send_FenvoTec_LevelRanking();
			game.RunUntil(() => Data.m_LevelRanking.Count > 0, "the level ranking");
			Assert.Equal(1, Data.TitleName);
			foreach (ushort title in new ushort[] { 2, 4, 7, 9, 16 })
			{
				PlayerControl.CurrentControl.Send_ChangeTitleName(title);
				// Each earned title is worn in turn, and TitleName follows every accepted change.
				game.RunUntil(() => Data.TitleName == title, "title " + title + " worn");
			}
		}
	}

	[Fact]
	public void AHeadIconTheStagesAllowIsWornAndOneNoLongerAllowedIsRefused()
	{
		using (GameSession game = new GameSession())
		{
			// Keeper wins: stage 2 needs 1 (head 4), stage 4 needs 2 (head 5, one short), stage 6 needs 3 (head 6).
			LoginWith(game, 500, 10, "count 22 1", "count 24 1", "count 26 3");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");
			Open<ChangeHeadIconUI>(game, "UI_019(Clone)/G01/B04");
			// Row 0 is the worn portrait, here the player's own, named by Me. head_05 is missing
			// because stage 4 has only 1 of its 2 wins, so the list ends at Icon5.
			string[] icons = { Me, "head_01", "head_02", "head_03", "head_04", "head_06" };
			for (int i = 0; i < icons.Length; i++)
			{
				Assert.Equal(icons[i], Sprite("ScrollView/Icon" + i + "/player_icon"));
			}
			Assert.Null(Driver.Find("ScrollView/Icon6"));

			game.Click("ScrollView/Icon4");
			Toast(game, () => game.Click("UI_head(Clone)/B03"), "更換成功");
			// After the change, the newly worn head_04 leads the list at Icon0.
			Assert.Equal("head_04", Sprite("ScrollView/Icon0/player_icon"));

			// Stage 6's count drops while the list still offers its icon.
			Give(game, "count 26 2");
			// The count change does not rebuild the list on screen, so Icon5 still offers head_06
			// and only the server's check refuses it.
			game.RunUntil(() => PlayerControl.GetStateSignCount(26) == 2, "the count");
			Assert.Equal("head_06", Sprite("ScrollView/Icon5/player_icon"));
			game.Click("ScrollView/Icon5");
			Toast(game, () => game.Click("UI_head(Clone)/B03"), "條件尚未達到");

			Open<PlayerInfoUI>(game, "UI_head(Clone)/B00");
			// The refused change leaves head_04 on the profile.
			Assert.Equal("head_04", Sprite("UI_019(Clone)/G01/player"));

			// Every normal icon allowed, and the portrait worn an activity one (which this server never gives):
			// it leads the normal tab ahead of all seven.
			Give(game, "count 24 2");
			Give(game, "count 26 3");
			game.RunUntil(() => PlayerControl.GetStateSignCount(24) == 2 && PlayerControl.GetStateSignCount(26) == 3, "the counts");
			// Set on the client only. Reopening the screen rebuilds the list from it: eight rows,
			// from head_101 at Icon0 to head_06 at Icon7.
			Data.LevelPicID = 101;
			Open<ChangeHeadIconUI>(game, "UI_019(Clone)/G01/B04");
			Assert.Equal("head_101", Sprite("ScrollView/Icon0/player_icon"));
			Assert.Equal("head_06", Sprite("ScrollView/Icon7/player_icon"));
		}
	}

	[Fact]
	public void ClaimedMailLeavesTheListAndItsCoinsAndDiamondsArrive()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(500, 10);
			// The two given mails plus one already there make the three the wait expects.
			Give(game, "mail 2");
			Give(game, "mail 3");
			game.RunUntil(() => Data.m_MailDataList.Count == 3, "the mails");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");
			Open<MailBoxUI>(game, "UI_019(Clone)/G01/B02");
			Assert.Equal("新手見面禮", Text("DragUI/G01/0/L01"));

			// Claiming row 0 adds 1000 coins and 10 diamonds (500 to 1500, 10 to 20), and the rows
			// move up, so row 2 is gone.
			game.Click("DragUI/G01/0/B01");
			game.RunUntil(() => Driver.Find("UI_020(Clone)/G02") != null, "the claim's result");
			Assert.Equal("領取成功", Text("UI_020(Clone)/G02/L01"));
			Assert.Equal("每日登入獎勵", Text("DragUI/G01/0/L01"));
			Assert.Null(Driver.Find("DragUI/G01/2"));
			game.RunUntil(() => Text("G00/coin/L01") == "1500" && Text("G00/diamond/L01") == "20", "the welcome gift");
			game.Click("G02/MaskScreen");

			// Claim all takes the last two mails: 500 more coins and 5 more diamonds, reaching
			// 2000 and 25.
			game.Click("UI_020(Clone)/B01");
			game.RunUntil(() => Data.m_MailDataList.Count == 0, "every mail claimed");
			Assert.Equal("領取成功", Text("UI_020(Clone)/G02/L01"));
			Assert.Null(Driver.Find("DragUI/G01/0"));
			game.RunUntil(() => Text("G00/coin/L01") == "2000" && Text("G00/diamond/L01") == "25", "the other gifts");

			// Claiming all from an empty mailbox sends nothing and leaves later messages closable.
			game.Click("G02/MaskScreen");
			game.Click("UI_020(Clone)/B01");
			// With no mail left, the claim-all flag stays false, which shows that nothing was
			// sent.
			Assert.False(UIStation.Class<MailBoxUI>().m_IsAcceptAllMail);
		}
	}

	[Fact]
	public void AMailPastTheCoinCapIsRefusedBeforeSendingAndByTheServer()
	{
		using (GameSession game = new GameSession())
		{
			// At 99999999400 coins, the first mail's 1000 coins would pass the cap, while the
			// daily mail's 500 still fit (99999999900).
			game.LoginToMainMenu(99999999400, 10);
			Give(game, "mail 2");
			Give(game, "mail 3");
			game.RunUntil(() => Data.m_MailDataList.Count == 3, "the mails");
			Open<PlayerInfoUI>(game, "UI_main(Clone)/B05");
			Open<MailBoxUI>(game, "UI_019(Clone)/G01/B02");

			// The client's own check words it "金幣已達上限"; the server's answer 3 is "已達金幣上限".
			game.Click("DragUI/G01/0/B01");
			Assert.Equal("金幣已達上限", Text("UI_020(Clone)/G02/L01"));
			game.Click("G02/MaskScreen");

			// Claiming all has no check of its own.
			game.Click("UI_020(Clone)/B01");
			// Claim all does send, and the server refuses the whole batch: the first mail stays at
			// row 0 and the coins are unchanged.
			game.RunUntil(() => Text("UI_020(Clone)/G02/L01") == "已達金幣上限", "the server's refusal");
			Assert.Equal("新手見面禮", Text("DragUI/G01/0/L01"));
			Assert.Equal(99999999400ul, Data.Coin);
			game.Click("G02/MaskScreen");

			// 500 coins still fit; the row then holds 升級賀禮, which carries no coins of the mail before it.
			game.Click("DragUI/G01/1/B01");
			// Row 1 adds 500 coins. The next mail then moves into row 1 and adds 5 diamonds, from
			// 10 to 15.
			game.RunUntil(() => Data.Coin == 99999999900ul, "the daily gift");
			game.Click("G02/MaskScreen");
			Assert.Equal("升級賀禮", Text("DragUI/G01/1/L01"));
			game.Click("DragUI/G01/1/B01");
			game.RunUntil(() => Data.Diamond == 15, "the level-up gift");
		}
	}

	[Fact]
	public void TheRankingsOpenOnFriendsAndTheTotalTabsFillFromTheServer()
	{
		using (GameSession game = new GameSession())
		{
			// At level 4 the player is fifth on the level tab, so row 4 holds the player and the
			// rank reads 5.
			game.LoginToMainMenu(500, 10, 4);
			Open<RankingUI>(game, "UI_main(Clone)/B04");

			// The test user has no friends: the board is the player alone.
			Assert.Equal("1", Text("PlayerRank/Label_Rank"));
			Assert.Equal("姓名：測試玩家", Text("Drag/ScrollView/0/Label_Name"));
			Assert.Equal("等級：4", Text("Drag/ScrollView/0/L01"));
			Assert.Null(Driver.Find("Drag/ScrollView/1"));

			game.Click("Btn_TotalRank");
			// The wait for row 5 means the answer ranking has at least six rows; the player ranks
			// 6th on it.
			game.RunUntil(() => Driver.Find("Drag/ScrollView/5") != null, "the answer ranking");
			Assert.Equal("姓名：張美玲", Text("Drag/ScrollView/0/Label_Name"));
			Assert.Equal("答題數：2010", Text("Drag/ScrollView/0/L01"));
			Assert.Equal("勝率：80%", Text("Drag/ScrollView/0/L02"));
			Assert.Equal("6", Text("PlayerRank/Label_Rank"));

			game.Click("Banner/Btn_Level");
			Assert.Equal("等級：18", Text("Drag/ScrollView/0/L01"));
			Assert.Equal("姓名：測試玩家", Text("Drag/ScrollView/4/Label_Name"));
			Assert.Equal("5", Text("PlayerRank/Label_Rank"));

			game.Click("Banner/Btn_Coin");
			Assert.Equal("金幣：12800000", Text("Drag/ScrollView/0/L01"));
			// The player's own row on the coin tab shows the 500 coins from login.
			Assert.Equal("金幣：500", Text("PlayerRank/L01"));

			Open<MainMenuUI>(game, "Btn_Cancel");
		}
	}

	[Fact]
	public void DiamondsTypedAreExchangedForCoins()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(1000, 10);
			Open<ChangeCoinUI>(game, "G00/coin/BTN_+");
			// 2 diamonds at 1680 coins each show 3360. After the exchange the balances are 1000 +
			// 3360 = 4360 coins and 10 - 2 = 8 diamonds.
			game.Type("diamond/InputDiamond", "2");
			Assert.Equal("3360", Text("UI_024(Clone)/coin/L03"));
			Toast(game, () => game.Click("UI_024(Clone)/B01"), "獲得金幣：3360");
			Assert.False(GameSession.Shown<ChangeCoinUI>());
			game.RunUntil(() => Text("G00/coin/L01") == "4360" && Text("G00/diamond/L01") == "8", "the new balances");
		}
	}

	[Fact]
	public void TheExchangeRefusesNoneTooManyAndPastTheCapOnBothSides()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(99999990000, 10);
			Open<ChangeCoinUI>(game, "G00/coin/BTN_+");

			game.Type("diamond/InputDiamond", "20000");
			// The input clamps 20000 to 10000 and still shows its 16800000 coins, but the 10
			// diamonds held are too few.
			Assert.Equal("10000", Driver.Find("diamond/InputDiamond").GetComponent<UIInput>().value);
			Assert.Equal("16800000", Text("UI_024(Clone)/coin/L03"));
			Toast(game, () => game.Click("UI_024(Clone)/B01"), "鑽石數量不足");
			game.Type("diamond/InputDiamond", "0");
			Toast(game, () => game.Click("UI_024(Clone)/B01"), "請輸入鑽石數量");
			game.Type("diamond/InputDiamond", "-5");
			Toast(game, () => game.Click("UI_024(Clone)/B01"), "請輸入鑽石數量");
			// 6 diamonds would add 10080 coins to 99999990000 and cross the cap the client checks,
			// so the screen stays open.
			game.Type("diamond/InputDiamond", "6");
			Toast(game, () => game.Click("UI_024(Clone)/B01"), "金幣超出上限");
			Assert.True(GameSession.Shown<ChangeCoinUI>());

			// What the server answers to what the client would not send: a negative count, none, past the cap.
			Toast(game, () => PlayerControl.CurrentControl.Send_Diamoond2Coin(unchecked((uint)-5), unchecked((uint)(-5 * 1680))), "鑽石不足");
			Toast(game, () => PlayerControl.CurrentControl.Send_Diamoond2Coin(0, 0), "鑽石不足");
			Toast(game, () => PlayerControl.CurrentControl.Send_Diamoond2Coin(6, 6 * 1680), "金幣已達上限");
			// None of the three direct requests changed either balance.
			Assert.Equal(99999990000ul, Data.Coin);
			Assert.Equal(10u, Data.Diamond);
		}
	}
}
