/*
 * Plays whole scenes through GameSession: it logs in with chosen coins, diamonds and level, clicks
 * objects by path, and uses RunUntil to wait for a screen or label, while game server commands set
 * up players, guides and notices. Label requires the object to exist and prints the scene when it
 * does not; Text returns null instead, so only Text suits polling. The last two facts call IAP and
 * the pricing methods directly, comparing the client's Skill prices with GameServer's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void TheShopListsTheKnownProductsAndAnUnpaidPurchaseFails()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(coins: 100, diamonds: 7);
			game.RunUntil(GameSession.Shown<MainTitleUI>, "the top bar");
			// The plus button beside the diamonds in the top bar opens the shop.
			game.Click("G00/diamond/BTN_+");
			game.RunUntil(GameSession.Shown<ShopUI>, "the shop");
			string shop = Driver.Show();
			Assert.Contains("\"60鑽石\"", shop);
			Assert.Contains("\"NT 450\"", shop);
			Assert.Contains("Label_1 \"熱銷\"", shop);
			// SellItem4 being present and SellItem5 absent fixes how many products are listed.
			Assert.NotNull(Driver.Find("SellItem4/B01"));
			Assert.Null(Driver.Find("SellItem5"));

			// The unpaid failure is checked through the console, which Logged captures across the
			// servers' threads; the diamonds must stay at the 7 given at login.
			string log = Logged(() => game.Click("SellItem2/B01"));
			Assert.Contains("PurchaseProductFailEvent iErrorStr = 未付款，購買未完成", log);
			Assert.DoesNotContain("儲值", log);
			Assert.True(IAP.m_IsBuy, "another purchase may be tried");
			Assert.Equal(7u, PlayerControl.CurrentControl.PlayerData.Diamond);

			game.Click("UI_shop(Clone)/B00");
			game.RunUntil(() => !GameSession.Shown<ShopUI>(), "the shop to close");
			Assert.True(GameSession.Shown<MainMenuUI>());
		}
	}

	[Fact]
	public void ASkillIsResearchedCutShortWithDiamondsAndRisesALevel()
	{
		using (GameSession game = new GameSession())
		{
			// With 100 coins at level 2, the first skill's research costs 300 coins and 30
			// seconds, so its panel must show a shortfall.
			game.LoginToMainMenu(coins: 100, diamonds: 2, lv: 2);
			game.Click("UI_main(Clone)/B06");
			game.RunUntil(GameSession.Shown<SkillUI>, "the skills");
			Assert.Equal("專注力 LV1", Label("DragUI/G01/0/title"));
			Assert.Equal("300", Label("DragUI/G01/0/coin/L03"));
			Assert.Equal("00:00:30", Label("DragUI/G01/0/time"));

			// 200 coins short: one diamond makes them up.
			game.Click("DragUI/G01/0");
			Assert.Equal("200", Label("G03/coin/L03"));
			Assert.Equal("1", Label("G03/diamond2/L02"));
			Assert.Equal("馬上來換", Label("G03/B01/Label"));
			game.Click("G03/B01");
			game.RunUntil(GameSession.Shown<MainMenuUI>, "the main menu");
			// After the trade, 0 coins and 2 − 1 = 1 diamond remain, and the countdown must fall
			// from 30 into the twenties to show the research is running.
			game.RunUntil(() => Label("B06/time").StartsWith("00:00:2"), "the research countdown");
			Assert.Equal(0ul, PlayerControl.CurrentControl.PlayerData.Coin);
			Assert.Equal(1u, PlayerControl.CurrentControl.PlayerData.Diamond);

			game.Click("UI_main(Clone)/B06");
			game.RunUntil(GameSession.Shown<SkillUI>, "the research page");
			// Cutting the remaining time short costs 1 diamond here, which spends the last one.
			Assert.Equal("1", Label("G04/diamond/L02"));
			game.Click("G04/B01");
			game.RunUntil(() => Driver.Find("G05/UpgradeDesc") != null, "the new level");
			Assert.Equal("0", Label("UpgradeDesc/G01/G01/L_lv"));
			Assert.Equal("1", Label("UpgradeDesc/G01/G02/L_lv2"));
			Assert.Equal(0u, PlayerControl.CurrentControl.PlayerData.Diamond);

			game.Click("UpgradeDesc/Button");
			// Closing the panel must refresh the list title to level 2, after which
			// AddFightScore_All's effect is 20.
			Assert.Equal("專注力 LV2", Label("DragUI/G01/0/title"));
			Assert.Equal(20, PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillEffect(Skill.Kind.AddFightScore_All));
		}
	}

	[Fact]
	public void TooFewDiamondsOpenTheShop()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(coins: 300, diamonds: 0, lv: 3);
			game.Click("UI_main(Clone)/B06");
			game.RunUntil(GameSession.Shown<SkillUI>, "the skills");

			// 存錢筒 costs 500 coins: 200 short, and no diamond to make them up.
			game.Click("DragUI/G01/1");
			Assert.Equal("補充鑽石", Label("G03/B01/Label"));
			game.Click("G03/B01");
			game.RunUntil(GameSession.Shown<ShopUI>, "the shop from the missing coins");
			game.Click("UI_shop(Clone)/B00");
			game.Click("G03/B02");

			// 專注力 is paid in coins; cutting its time short needs a diamond.
			game.Click("DragUI/G01/0");
			game.RunUntil(GameSession.Shown<MainMenuUI>, "the main menu");
			game.Click("UI_main(Clone)/B06");
			game.RunUntil(GameSession.Shown<SkillUI>, "the research page");
			// With research running and no diamond, cutting it short opens the shop instead, and
			// the research stays Upgrading.
			game.Click("G04/B01");
			game.RunUntil(GameSession.Shown<ShopUI>, "the shop from the research page");
			Assert.Equal(Skill.UpgradeState.Upgrading, PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState);
		}
	}

	[Fact]
	public void TheSkillGuideMasksTheMainMenuOnFirstEntry()
	{
		using (GameSession game = new GameSession())
		{
			// The player is created on the game server, and skill-guide is sent before the login
			// click so the guide is present on first entry.
			game.Game.Command("player " + GameSession.TestUser + " 小明 500 10 2");
			game.Game.Command("skill-guide " + GameSession.TestUser);
			game.Click("UI_loading(Clone)/B01");
			game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			game.Click("AD/AD_02");
			game.RunUntil(() => Text("UI_Mask(Clone)/G01/Label") == "挑戰成績變好的技巧在這裡", "the skill guide");

			game.Click("UI_main(Clone)/B06");
			game.RunUntil(GameSession.Shown<SkillUI>, "the skills");
			Assert.StartsWith("透過等級提升", Label("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_Mask(Clone)/Center");
			// Waits for the RookieSkill sign to come back from the server before checking that the
			// mask has gone.
			game.RunUntil(() => PlayerControl.GetStateSign((int)ePlayerStateSign.RookieSkill), "the guide's sign from the server");
			Assert.False(GameSession.Shown<MaskUI>());
		}
	}

	[Fact]
	public void OptionSwitchesReachTheAudioAndOutliveARestart()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu();
			// B01, B02 and B03 all start on and are switched off; B01 and B03 are checked through
			// both their labels and the audio sources.
			game.Click("UI_main(Clone)/B07");
			game.RunUntil(GameSession.Shown<OptionUI>, "the options");
			Assert.Equal("開", Label("UI_021(Clone)/B01/L01"));
			game.Click("UI_021(Clone)/B01");
			game.Click("UI_021(Clone)/B02");
			game.Click("UI_021(Clone)/B03");
			Assert.Equal("關", Label("UI_021(Clone)/B01/L01"));
			Assert.Equal("關", Label("UI_021(Clone)/B03/L01"));
			Assert.True(MusicMuted() && EffectsMuted());
			game.Click("UI_021(Clone)/B00");
			game.RunUntil(GameSession.Shown<MainMenuUI>, "the main menu");

			// A restart that reuses the same persistent folder must keep the switches, so after a
			// new login both sources are still muted and B02 still reads off.
			TestEnv.Start(Path.Combine(game.Dir, "persistent"), Path.Combine(game.Dir, "cache"));
			game.RunUntil(GameSession.Shown<LoginUI>, "the login screen again");
			game.LoginToMainMenu();
			Assert.True(MusicMuted() && EffectsMuted());
			game.Click("UI_main(Clone)/B07");
			game.RunUntil(GameSession.Shown<OptionUI>, "the options again");
			Assert.Equal("關", Label("UI_021(Clone)/B02/L01"));
			// Switching B01 back on must read on again and unmute the music.
			game.Click("UI_021(Clone)/B01");
			Assert.Equal("開", Label("UI_021(Clone)/B01/L01"));
			Assert.False(MusicMuted());
		}
	}

	[Fact]
	public void ServerNoticesScrollAndAsk()
	{
		using (GameSession game = new GameSession())
		{
			game.Game.Command("player " + GameSession.TestUser + " 小明");
			game.Click("UI_loading(Clone)/B01");
			game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			// The server's own marquee text must show first, then the text of row 3 from the
			// client's table.
			game.Game.Command("marquee 今晚 八點 停機");
			game.Game.Command("marquee-id 3");
			game.RunUntil(() => Text("UI_marquee(Clone)/Label") == "今晚 八點 停機", "the server's marquee");
			game.RunUntil(() => Text("UI_marquee(Clone)/Label") == "恭喜有玩家在挑戰中連續答對十題，大家一起來挑戰吧！", "the table's marquee 3");

			// A notice from the server opens the common ask dialog with that text.
			game.Game.Command("notice 是否前往更新？");
			game.RunUntil(() => Text("MessageDialogUI(Clone)/UI_005(Clone)/L01") == "是否前往更新？", "the ask dialog");
		}
	}

	[Fact]
	public void OnlyProductsBillingKnowsAreOpen()
	{
		// Builds IAP without the engine: three products, with the buy flag cleared.
		IAP iap = new IAP();
		iap.m_IAPDataList = new List<IAPData>();
		foreach (string id in new[] { "diamond_60", "diamond_130", "diamond_330" })
		{
			iap.m_IAPDataList.Add(new IAPData { m_ItemData = new R_ShopItem { ItemID = id } });
		}
		IAP.m_IsBuy = false;
		// Billing reports its SKUs in a different order and adds an unknown id, so matching is by
		// id: 60 and 330 open, 130 stays closed because billing does not list it, and coin_pack is
		// ignored. The buy flag must end up set.
		iap.GetProductSuccessEvent(new List<GooglePurchase>(), new List<GoogleSkuInfo> { Sku("diamond_330"), Sku("diamond_60"), Sku("coin_pack") });
		Assert.Equal(new[] { true, false, true }, iap.m_IAPDataList.ConvertAll(d => d.m_IsOpen));
		Assert.True(IAP.m_IsBuy);
	}

	[Fact]
	public void ClientAndServerPriceSkillsAlike()
	{
		// The values sit on either side of 1680, of its double and of a million times it, where
		// any rounding difference between client and server would show.
		foreach (ulong coins in new ulong[] { 0, 1, 1679, 1680, 1681, 3360, 3361, 1680ul * 1000000 + 1 })
		{
			Assert.Equal(Skill.Diamond2CoinForShortCoin(coins), GameServer.DiamondsForCoins(coins));
		}
		Assert.Equal(2u, Skill.Diamond2CoinForShortCoin(1681));
		// The values are 0 and either side of 300, plus an hour and three hours and a second.
		foreach (uint seconds in new uint[] { 0, 1, 299, 300, 301, 3600, 10801 })
		{
			Assert.Equal(Skill.CutDownTimeCostDiamond(seconds), GameServer.CutTimeCost(seconds));
		}
		Assert.Equal(37u, Skill.CutDownTimeCostDiamond(10801));
	}

	private static GoogleSkuInfo Sku(string id)
	{
		// GoogleSkuInfo is created through its non-public constructor that takes the id, located
		// by reflection.
		return (GoogleSkuInfo)Activator.CreateInstance(typeof(GoogleSkuInfo), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { id }, null);
	}

	private static string Label(string path)
	{
		GameObject go = Driver.Find(path);
		// A missing path fails with the whole scene listing, so the message shows what was there
		// instead.
		Assert.True(go != null, "no label at " + path + "\n" + Driver.Show());
		return go.GetComponent<UILabel>().text;
	}

	private static string Text(string path)
	{
		GameObject go = Driver.Find(path);
		// Returns null for a missing object, so RunUntil can keep polling until the label exists.
		return go != null ? go.GetComponent<UILabel>().text : null;
	}

	private static bool MusicMuted()
	{
		return AudioClipManager.Instance.GetComponent<AudioSource>().mute;
	}

	private static bool EffectsMuted()
	{
		// The effects' AudioSource is the one on the object holding the first AudioListener found.
		AudioListener listener = (AudioListener)UnityEngine.Object.FindObjectOfType(typeof(AudioListener));
		return listener.GetComponent<AudioSource>().mute;
	}

	/// <summary>What the program and the servers write to the console while the action runs.</summary>
	private static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// The Synchronized wrapper lets the servers' threads write while the action runs; the
		// finally block restores the console even if the action throws.
		Console.SetOut(TextWriter.Synchronized(log));
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
