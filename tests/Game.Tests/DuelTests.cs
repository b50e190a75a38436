/*
 * Exercises the duel flow end to end against a local game server, plus unit checks of streak
 * counting, the streak bonus and the score. Most tests follow the same pattern. A GameSession logs
 * in and sets up server state through text commands. The test then clicks UI paths and waits with
 * RunUntil for a screen or label before asserting. The static helpers wrap Driver.Find so that a
 * missing object fails with a dump of the screen. Answer reads the current question's label and
 * looks up the server's question bank, so it can tap the right or wrong button deterministically.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class DuelTests
{
	/// <summary>Driver.Find, where "PATH#N/CHILD" takes CHILD below the N-th match of PATH.</summary>
	static GameObject Find(string path)
	{
		// Only a '#' followed by a later '/' splits the path. For "A#2/B", head is
		// Driver.Find("A#2") and child B is taken from that head's transform. A path with no '#',
		// or with nothing after the '#', goes straight to Driver.Find.
		int mark = path.LastIndexOf('#');
		int slash = mark < 0 ? -1 : path.IndexOf('/', mark);
		if (slash < 0)
		{
			return Driver.Find(path);
		}
		GameObject head = Driver.Find(path.Substring(0, slash));
		Transform child = head != null ? head.transform.Find(path.Substring(slash + 1)) : null;
		// The child counts as found only while it is active in the hierarchy, so a hidden child
		// gives null just as a missing one does.
		return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
	}

	static string Text(string path)
	{
		GameObject go = Find(path);
		// The failure message carries Driver.Show(), so a wrong path reports what was actually on
		// screen.
		Assert.True(go != null, "nothing at " + path + "\n" + Driver.Show());
		return go.GetComponent<UILabel>().text;
	}

	static string Sprite(string path)
	{
		GameObject go = Find(path);
		Assert.True(go != null, "nothing at " + path + "\n" + Driver.Show());
		return go.GetComponent<UISprite>().spriteName;
	}

	static void WaitForQuestion(GameSession game, int n)
	{
		Fight fight = CommonObject<Fight>.Object;
		// All three conditions are needed. The number changes before answers are open, and the
		// fight UI may not be up yet, so waiting on the number alone would click too early.
		game.RunUntil(() => fight.QuestionNumber == n && fight.CanAnswer && GameSession.Shown<FightUI>(), "question " + n);
	}

	/// <summary>Waits for question n's options, then taps the right one or a wrong one (the server's bank tells which); returns the button.</summary>
	static string Answer(GameSession game, int n, bool right)
	{
		WaitForQuestion(game, n);
		// The bank row is matched by its question text in column 1. Column 2 holds the right
		// option's text.
		string[] row = GameServer.DuelQuestions.First(q => q[1] == Text("UI_fight(Clone)/G01/L02"));
		// The first button whose label matches row[2] exactly when right is true is chosen. With
		// right false, this gives the first wrong option in A, B, C order.
		string button = "ball/Button " + new[] { "A", "B", "C" }.First(b => (Text("ball/Button " + b + "/L01") == row[2]) == right);
		game.Click(button);
		return button;
	}

	/// <summary>A returning player on the stage picker; the duel opponents answer wrong, in one second.</summary>
	static void ToStagePicker(GameSession game, ulong coins, uint diamonds, ushort lv)
	{
		game.LoginToMainMenu(coins, diamonds, lv);
		// Makes server-side opponents always answer wrong after one second, which makes the scores
		// and the win predictable.
		game.Game.Command("duel-enemy wrong 1");
		game.Click("UI_main(Clone)/B01");
		game.RunUntil(GameSession.Shown<StageUI>, "the stage picker");
	}

	[Fact]
	public void ADuelRunsFromTheStagePickerToTheResultAndARematch()
	{
		using (GameSession game = new GameSession())
		{
			ToStagePicker(game, 500, 10, 1);
			// The first stage row is unlocked at level 1. The second row (#2) carries a level-2
			// lock label and lock icon.
			Assert.Equal("新手村", Text("Scroll View/Item1(Clone)/L01"));
			Assert.Equal("10秒  3回合", Text("Scroll View/Item1(Clone)/L03"));
			Assert.Equal("等級2解鎖", Text("Scroll View/Item1(Clone)#2/L04"));
			Assert.NotNull(Find("Scroll View/Item1(Clone)#2/icon_lock"));
			game.Click("Scroll View/Item1(Clone)");
			// Waits until the opponent name is no longer the placeholder, which means matchmaking
			// has found someone. The name is kept for the rematch check.
			game.RunUntil(() => Driver.Find("UI_VS(Clone)/Enemy/name") != null && Text("UI_VS(Clone)/Enemy/name") != "？？？", "the opponent found");
			string enemy = Text("UI_VS(Clone)/Enemy/name");

			// The first question runs out of time: the player's answer goes as none, a wrong one.
			WaitForQuestion(game, 1);
			Fight fight = CommonObject<Fight>.Object;
			// The fight's Question holds the question text first and then the three options, in
			// the same order as buttons A, B, C.
			Assert.Equal(fight.Question.Skip(1), new[] { "A", "B", "C" }.Select(b => Text("ball/Button " + b + "/L01")));
			// Nothing is clicked for question 1, so it times out. The player's answer is then
			// recorded as 0 and counts as not correct.
			WaitForQuestion(game, 2);
			Assert.Equal(0, fight.PlayerAnswer);
			Assert.False(fight.PlayerIsCorrect);

			string tapped = Answer(game, 2, true);
			game.RunUntil(() => Driver.Find(tapped + "/Icon_right") != null, "the player's mark");
			Assert.Equal("ICON_right", Sprite(tapped + "/Icon_right"));
			// After the right answer to question 2, the prompt for the final round appears with
			// its doubled-score note.
			game.RunUntil(() => Driver.Find("UI_fight(Clone)/G02/L01") != null && Text("UI_fight(Clone)/G02/L01") == "最後一題", "the last-question prompt");
			Assert.Equal("分數２倍", Text("UI_fight(Clone)/G02/L04"));

			Answer(game, 3, true);
			// Questions 2 and 3 both answered right make a run of 2. That shows the 1.25
			// multiplier (1 plus a quarter per hit beyond the first).
			game.RunUntil(() => Driver.Find("UI_fight(Clone)/G02/L04") != null && Text("UI_fight(Clone)/G02/L04") == "獎金X1.25倍", "the streak bonus");
			Assert.Equal("連續答對2題", Text("UI_fight(Clone)/G02/L01"));

			// The first win's title comes first; then the result, whose totals are the server's.
			game.RunUntil(GameSession.Shown<ObtainTitleUI>, "the title popup", 20);
			game.Click("UI_ObtainTitle(Clone)/Button");
			game.RunUntil(GameSession.Shown<FightResultUI>, "the result");
			// The server's duel report must carry the same totals as the client's Fight. The
			// trailing comma stops a longer number from matching by prefix.
			Assert.Contains("scores " + fight.PlayerTotalScore + ":" + fight.EnemyTotalScore + ",", game.Game.Command("duel " + GameSession.TestUser));
			Assert.True(fight.PlayerTotalScore > 0);
			Assert.Equal(0u, fight.EnemyTotalScore);
			Assert.Equal("word_win", Sprite("G01/word_09"));
			Assert.Equal("+20", Text("G01/L04/L00"));
			long gold = long.Parse(Text("G01/L03/L00").TrimStart('+'));
			// 100 is the base payout and 25 is the bonus for a two-answer run, matching
			// StreakBonus(100, 2) tested below.
			Assert.Equal(100 + 25, gold);
			// The trailing space makes the coin check exact, so for example 625 cannot match 6250.
			Assert.Contains("coins " + (500 + gold) + " ", game.Game.Command("status"));

			game.Click("UI_result(Clone)/B01");
			// The rematch button changes its label as soon as it is clicked, before the server
			// answers.
			Assert.Equal("邀請中", Text("UI_result(Clone)/B01/Label"));
			game.RunUntil(() => Driver.Find("UI_VS(Clone)/Enemy/name") != null && Text("UI_VS(Clone)/Enemy/name") == enemy, "the rematch with the same opponent");
		}
	}

	[Fact]
	public void AShortFeeIsPaidWithDiamonds()
	{
		using (GameSession game = new GameSession())
		{
			// 50 coins and 3 diamonds leave stage 1's fee short by 50 coins, which one diamond
			// covers.
			ToStagePicker(game, 50, 3, 1);
			game.Click("Scroll View/Item1(Clone)");
			game.RunUntil(GameSession.Shown<SignupFeeLackUI>, "the fee prompt");
			Assert.Equal("50", Text("UI_SignupFeeLack(Clone)/coin/L00"));
			Assert.Equal("1", Text("UI_SignupFeeLack(Clone)/diamond/L00"));
			Assert.Equal("馬上來換", Text("UI_SignupFeeLack(Clone)/B01/Label"));
			game.Click("UI_SignupFeeLack(Clone)/B01");
			PlayerData data = PlayerControl.CurrentControl.PlayerData;
			// After the exchange both balances settle: the 50 coins are spent and 3 diamonds
			// become 2.
			game.RunUntil(() => data.Diamond == 2 && data.Coin == 0, "the fee taken");
			Assert.Contains("coins 0 diamonds 2 ", game.Game.Command("status"));
		}
	}

	[Fact]
	public void TheKeeperPromptLeadsToADuelWithTheKeeper()
	{
		using (GameSession game = new GameSession())
		{
			// Level 2 unlocks stage 2, but its keeper has not yet been beaten, so a click brings
			// up the keeper prompt rather than a search.
			ToStagePicker(game, 1000, 10, 2);
			game.Click("Scroll View/Item1(Clone)#2");
			game.RunUntil(GameSession.Shown<ChallengeKeeperUI>, "the keeper prompt");
			Assert.Equal("要通過1次我的考試\n才能進入\n常識森林", Text("UI_ChallengeKeeper(Clone)/L01"));
			// Progress shows zero keeper wins out of the one required.
			Assert.Equal("目前進度   0/1", Text("UI_ChallengeKeeper(Clone)/L12"));
			game.Click("UI_ChallengeKeeper(Clone)/B01");
			game.RunUntil(() => Driver.Find("UI_VS(Clone)/Enemy/name") != null && Text("UI_VS(Clone)/Enemy/name") == "森林守衛", "the keeper as opponent");
			Assert.Equal("boss_02", Sprite("UI_VS(Clone)/Enemy/player"));
		}
	}

	[Fact]
	public void TauntsGoBothWays()
	{
		using (GameSession game = new GameSession())
		{
			ToStagePicker(game, 500, 10, 1);
			game.Click("Scroll View/Item1(Clone)");
			WaitForQuestion(game, 1);
			// The opponent taunts with the first question.
			string[] taunts = TableData.GetList<R_ProvokeTalk>().Where(t => t.ID >= 1 && t.ID <= 8).Select(t => t.Text).ToArray();
			game.RunUntil(() => Driver.Find("UI_fight(Clone)/Enemy/icon_talk/L_talk") != null, "the opponent's taunt");
			Assert.Contains(Text("UI_fight(Clone)/Enemy/icon_talk/L_talk"), taunts);

			game.Click("UI_fight(Clone)/Player/BOD_player");
			game.RunUntil(GameSession.Shown<ProvokeUI>, "the taunt list");
			// The third entry of the taunt list is read before the click, so the player's bubble
			// can be compared to it.
			string picked = Text("G06/B01(Clone)#3/Label");
			game.Click("G06/B01(Clone)#3");
			// The player's own bubble is set at once on the click, without waiting for the server.
			Assert.Equal(picked, Text("UI_fight(Clone)/Player/icon_talk/L_talk"));
			// The server's duel report ends with the number of taunts it has received from the
			// player.
			game.RunUntil(() => game.Game.Command("duel " + GameSession.TestUser).EndsWith("taunts 1"), "9-7 at the server");
		}
	}

	[Fact]
	public void TheFirstFightTutorialPlaysAgainstTheTutorWithoutTheServer()
	{
		using (GameSession game = new GameSession())
		{
			// Creates a level-1 account directly on the server. duel-guide then sets it up for the
			// first-fight tutorial.
			game.Game.Command("player " + GameSession.TestUser + " 小明 500 10 1");
			game.Game.Command("duel-guide " + GameSession.TestUser);
			game.Click("UI_loading(Clone)/B01");
			game.RunUntil(GameSession.Shown<SelectEntryUI>, "the entry menu");
			game.Click("AD/AD_02");
			// The wait needs a non-empty hint label, because the mask can be shown before its
			// first text is filled in.
			game.RunUntil(() => GameSession.Shown<MaskUI>() && Find("UI_Mask(Clone)/G01/Label") != null && Text("UI_Mask(Clone)/G01/Label").Length > 0, "the guide's first hint");
			Assert.Equal("啟蒙導師", Text("UI_fight(Clone)/Enemy/name"));
			foreach (string hint in new[] { "我是傳說中很神的啟蒙導師", "你在這裡，點頭像可以發送對話", "你的對手在這裡" })
			{
				// Each intro hint is checked by prefix and dismissed through the mask's Center
				// area. The fourth hint is dismissed with Right instead.
				Assert.StartsWith(hint, Text("UI_Mask(Clone)/G01/Label"));
				game.Click("UI_Mask(Clone)/Center");
			}
			Assert.Equal("答題限制時間，答題愈快得分愈高", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_Mask(Clone)/Right");

			for (int n = 1; n <= 4; n++)
			{
				WaitForQuestion(game, n);
				R_FightGuideQA row = TableData.GetData<R_FightGuideQA>(n);
				Assert.Equal(row.Q, Text("UI_fight(Clone)/G01/L02"));
				// R_FightGuideQA.Answer is a 1-based option index, so 2 maps to 'B' and the button
				// "ball/Button B" is clicked.
				game.Click("ball/Button " + (char)('A' + row.Answer - 1));
			}
			// The result screen and its tutorial hint must both be up before the reward and the
			// hint are checked.
			game.RunUntil(() => GameSession.Shown<FightResultUI>() && Driver.Find("UI_Mask(Clone)/G01/Label") != null, "the tutorial's result and its hint");
			Assert.Equal("+20", Text("G01/L04/L00"));
			Assert.StartsWith("結算成績", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_Mask(Clone)/Center");
			Assert.Equal("點擊這裡離開結算畫面", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_result(Clone)/B04");
			game.RunUntil(GameSession.Shown<MainMenuUI>, "the main menu");
			Assert.StartsWith("隨著時間增加，獎學金會慢慢增加", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_main(Clone)/B02");
			Assert.Equal("點擊升學挑戰，可開始答題比賽", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_main(Clone)/B01");
			game.RunUntil(GameSession.Shown<StageUI>, "the stage picker");
			Assert.StartsWith("等級提高，可挑戰更高級別", Text("UI_Mask(Clone)/G01/Label"));
			game.Click("UI_Mask(Clone)/Center");
			game.RunUntil(() => !GameSession.Shown<MaskUI>(), "the guide's end");

			Assert.True(CommonObject<FightGuide>.Object.IsDoneGuide);
			// The tutorial never reaches the server as a duel, so the server has no duel record
			// for the user.
			Assert.Equal(GameSession.TestUser + ": no duel", game.Game.Command("duel " + GameSession.TestUser));
			// The server still sets sign 11 once the guide is done, and it reaches the client
			// asynchronously.
			game.RunUntil(() => PlayerControl.CurrentControl.PlayerData.StaticSign.HasSign(11), "the guide's sign from the server");
		}
	}

	[Fact]
	public void LevelUpAndTitlePopupsComeOneAfterAnotherBeforeTheResult()
	{
		using (GameSession game = new GameSession())
		{
			ToStagePicker(game, 1000, 10, 2);
			// Gives 70 experience ahead of the keeper fight, so the fight's experience carries the
			// player past the level threshold.
			game.Game.Command("duel-exp " + GameSession.TestUser + " 70");
			game.Click("Scroll View/Item1(Clone)#2");
			game.RunUntil(GameSession.Shown<ChallengeKeeperUI>, "the keeper prompt");
			game.Click("UI_ChallengeKeeper(Clone)/B01");
			for (int n = 1; n <= 4; n++)
			{
				// Odd questions are answered right and even ones wrong, so the player wins two of
				// four while the opponents answer wrong.
				Answer(game, n, n % 2 == 1);
			}

			// Lv 2 -> 3 (70 + 40 of 100), then the first win's title and the keeper's, then the result.
			game.RunUntil(GameSession.Shown<LevelUpUI>, "the level-up popup", 20);
			Assert.Equal("2", Text("UI_LevelUp(Clone)/L_lv"));
			Assert.Equal("3", Text("UI_LevelUp(Clone)/L_lv2"));
			// While the level-up popup is up, neither the title popup nor the result may show. The
			// popups are queued, not stacked.
			Assert.False(GameSession.Shown<ObtainTitleUI>());
			Assert.False(GameSession.Shown<FightResultUI>());
			game.Click("UI_LevelUp(Clone)/Button");
			foreach (string title in new[] { "旗開得勝", "森林通行" })
			{
				// The two titles are expected in this order: the first-win title, then the
				// keeper's title.
				game.RunUntil(() => GameSession.Shown<ObtainTitleUI>() && Text("UI_ObtainTitle(Clone)/title_icon/title") == title, title);
				Assert.False(GameSession.Shown<FightResultUI>());
				game.Click("UI_ObtainTitle(Clone)/Button");
			}
			game.RunUntil(GameSession.Shown<FightResultUI>, "the result");
			Assert.Equal("word_win", Sprite("G01/word_09"));

			// Back on the picker the keeper is passed: stage 2 bears the mark and goes straight to the search.
			game.Click("UI_result(Clone)/B04");
			game.RunUntil(() => GameSession.Shown<StageUI>() && Find("Scroll View/Item1(Clone)#2") != null, "the stage picker");
			// A passed keeper shows a mark icon on stage 2. Clicking the stage then goes straight
			// to the VS search screen.
			Assert.NotNull(Find("Scroll View/Item1(Clone)#2/icon_090"));
			game.Click("Scroll View/Item1(Clone)#2");
			game.RunUntil(() => Driver.Find("UI_VS(Clone)/B00") != null, "the search");
			Assert.False(GameSession.Shown<ChallengeKeeperUI>());
		}
	}

	[Fact]
	public void StreaksCountRunsAndTheBonusGrowsAQuarterAHit()
	{
		Fight fight = new Fight();
		fight.CorrectAnswer = 1;
		// With CorrectAnswer 1, the enemy's answers 1,2,1,1,0,1 give right, wrong, right, right,
		// wrong, right. That makes enemy runs 1,0,1,2,0,1, ending at 1 with a maximum of 2.
		bool[] player = { true, true, false, true, true, true };
		byte[] enemy = { 1, 2, 1, 1, 0, 1 };
		byte[] hits = new byte[player.Length];
		for (int i = 0; i < player.Length; i++)
		{
			fight.PlayerIsCorrect = player[i];
			fight.EnemyAnswer = enemy[i];
			// AnswerResult updates both sides' current and maximum runs from PlayerIsCorrect and
			// from EnemyAnswer compared with CorrectAnswer.
			fight.AnswerResult();
			hits[i] = fight.PlayerCorrectHits;
		}
		// A wrong answer resets the player's run to 0, and the next right one starts again at 1.
		Assert.Equal(new byte[] { 1, 2, 0, 1, 2, 3 }, hits);
		Assert.Equal(3, fight.PlayerCorrectMaxHits);
		Assert.Equal(1, fight.EnemyCorrectHits);
		Assert.Equal(2, fight.EnemyCorrectMaxHits);

		// A bare panel with labels L01 and L04 stands in for the fight UI's G02 group, which
		// UIFightAnswerBonus writes into.
		GameObject panel = new GameObject("G02");
		foreach (string name in new[] { "L01", "L04" })
		{
			GameObject label = new GameObject(name);
			label.transform.parent = panel.transform;
			label.AddComponent<UILabel>();
		}
		FenvoTec.UIFightAnswerBonus bonus = new FenvoTec.UIFightAnswerBonus(panel);
		foreach (var (run, rate) in new[] { (2, "1.25"), (3, "1.5"), (4, "1.75"), (5, "2") })
		{
			// The coroutine is stepped by hand with a zero delay. After two steps the panel is
			// active and its labels are filled.
			IEnumerator shown = bonus.ProcessBonus((byte)run, 0f);
			shown.MoveNext();
			shown.MoveNext();
			Assert.True(panel.activeSelf);
			Assert.Equal("連續答對" + run + "題", panel.transform.Find("L01").GetComponent<UILabel>().text);
			Assert.Equal("獎金X" + rate + "倍", panel.transform.Find("L04").GetComponent<UILabel>().text);
		}
		// A run of 1 hides the panel instead of showing a bonus.
		bonus.ProcessBonus(1, 0f).MoveNext();
		Assert.False(panel.activeSelf);

		// The server pays the same quarter of the fee a hit beyond the first.
		Assert.Equal(new ulong[] { 0, 0, 25, 50, 75, 100 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(run => GameServer.StreakBonus(100, run)));
	}

	[Fact]
	public void TheScoreFallsWithTheTimeSpentAndDoublesOnTheLastRound()
	{
		// Full time used as none spent gives 200, and 2 seconds of 8 give 150. The last round
		// doubles each score, and spending more time than allowed gives 0.
		Assert.Equal(200, GameServer.DuelScore(10, 0, false));
		Assert.Equal(400, GameServer.DuelScore(10, 0, true));
		Assert.Equal(150, GameServer.DuelScore(8, 2, false));
		Assert.Equal(300, GameServer.DuelScore(8, 2, true));
		Assert.Equal(0, GameServer.DuelScore(10, 12, true));
	}

	[Fact]
	public void TheFeeAndTheKeeperAreCheckedBeforeASearch()
	{
		using (GameSession game = new GameSession())
		{
			// 50 coins and no diamonds at level 2 serve both the fee checks and the keeper check
			// below.
			game.LoginToMainMenu(50, 0, 2);
			Stage stage = CommonObject<Stage>.Object;
			SignupFeeLack fee = CommonObject<SignupFeeLack>.Object;
			// With 50 coins held, a fee of 1730 lacks 1680 coins, which is one diamond. A fee of
			// 1731 lacks 1681, so a second diamond is needed. A fee of 100 lacks 50.
			foreach (var (entry, lack, diamonds) in new[] { (1730ul, 1680ul, 1ul), (1731ul, 1681ul, 2ul), (100ul, 50ul, 1ul) })
			{
				fee.CoinFee = entry;
				Assert.True(fee.ShowPrompt());
				Assert.Equal(lack, fee.LackCoin);
				Assert.Equal(diamonds, fee.Diamond);
			}
			fee.CoinFee = 50;
			// A fee equal to the coins held needs no prompt.
			Assert.False(fee.ShowPrompt());

			// Short of diamonds too, the prompt's button opens the shop.
			stage.StageData = TableData.GetData<R_Stage>(1);
			// With no diamonds to cover the shortfall, the check fails and the prompt's button
			// turns into a shop link.
			Assert.False(stage.CheckChallengeCondition());
			game.RunUntil(GameSession.Shown<SignupFeeLackUI>, "the fee prompt");
			Assert.Equal("補充鑽石", Text("UI_SignupFeeLack(Clone)/B01/Label"));
			game.Click("UI_SignupFeeLack(Clone)/B01");
			game.RunUntil(GameSession.Shown<ShopUI>, "the shop");

			// Stage 2's keeper needs one win (counted sign 22); stage 1 has none.
			stage.IsSpendDiamond = true;
			Assert.True(stage.IsPassKeeper(TableData.GetData<R_Stage>(1)));
			stage.StageData = TableData.GetData<R_Stage>(2);
			Assert.False(stage.IsPassKeeper());
			Assert.False(stage.CheckChallengeCondition());
			game.RunUntil(GameSession.Shown<ChallengeKeeperUI>, "the keeper prompt");
			// Setting count sign 22 to 1 gives stage 2 its one keeper win. Stage 4 depends on a
			// different count, so it stays unpassed.
			PlayerControl.UpdateStateSignCount(22, 1);
			Assert.True(stage.IsPassKeeper());
			Assert.True(stage.CheckChallengeCondition());
			Assert.False(stage.IsPassKeeper(TableData.GetData<R_Stage>(4)));
		}
	}
}
