/*
 * Tests the UI layer with no server running: UIStation's loading, showing and unloading of
 * screens, the prompt dialog's queue, OrderedInvoke and LoadingUIModelList. StartWithScreens seeds
 * a persistent folder so the station can build the named screens from copied views. ShowAndWait
 * then shows one screen and steps frames until it is ready. The last two tests use their classes
 * directly and don't start the program.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UITests
{
	// Starts the program with the given screens' bundles (copies of their views) and blank atlases for
	// their GlobalData.AtlasList rows in its persistent folder. No file server runs, so the start stays
	// at its downloads while UIStation serves the screens.
	static void StartWithScreens(params string[] types)
	{
		string dir = TestEnv.NewFolder();
		string persistent = Path.Combine(dir, "persistent");
		string views = Path.Combine(TestEnv.ProjectDir, "Assets", "_ART", "UI", "Prefabs");
		Directory.CreateDirectory(Path.Combine(persistent, "UI"));
		Directory.CreateDirectory(Path.Combine(persistent, "Atlas"));
		foreach (string type in types)
		{
			// Each view is copied under the bundle name and extension the station loads screens
			// from.
			File.Copy(Path.Combine(views, type + ".prefab"), Path.Combine(persistent, "UI", type + ".unity3d"));
		}
		foreach (string atlas in new[] { "Atlas_00", "Atlas_Mask", "UI_01" })
		{
			File.WriteAllBytes(Path.Combine(persistent, "Atlas", atlas + ".o"), new byte[0]);
		}
		TestEnv.Start(persistent, Path.Combine(dir, "cache"));
		EngineHost.Run(0.2f);
		// A non-null Instance after 0.2 s shows the start got far enough to create the station.
		Assert.NotNull(UIStation.Instance);
	}

	static T ShowAndWait<T>() where T : UIController
	{
		T ui = UIStation.Class<T>();
		ui.Show();
		// Stops after at most 30 frames; the assert below then names the screen that stayed
		// unready.
		for (int i = 0; i < 30 && !ui.IsReady; i++)
		{
			EngineHost.Frame();
		}
		Assert.True(ui.IsReady, typeof(T).Name + " did not get ready");
		return ui;
	}

	[Fact]
	public void ShownScreenIsBuiltFromItsViewAndUnloadedAFrameAfterHide()
	{
		StartWithScreens("CommonUI", "MessageUI", "MaskUI");

		CommonUI common = ShowAndWait<CommonUI>();
		Assert.True(common.Visible);
		Assert.Equal("MessageDialogUI", common.MessageDialog.name);
		Assert.False(common.ReconnectDialog.activeSelf);
		Assert.NotNull(Driver.Find("CommonUI(Clone)/Marquee2/UI_marquee(Clone)").GetComponent<Marquee>());

		MessageUI message = ShowAndWait<MessageUI>();
		Assert.Same(message.m_UI.gameObject, Driver.Find("MessageUI/MessageUI(Clone)/UI"));
		Assert.NotNull(Driver.Find("MessageUI(Clone)/UI/UI_027(Clone)/L01"));

		UIStation.Class<MaskUI>().StartMask(UI_Mask.eMaskType.Skill);
		ShowAndWait<MaskUI>();
		EngineHost.Frame();
		Assert.Equal("挑戰成績變好的技巧在這裡", Driver.Find("UI_Mask(Clone)/G01/Label").GetComponent<UILabel>().text);

		// A hidden screen is destroyed on the next frame and the station then builds a fresh one;
		// CommonUI, which turns AutoUnload off, stays.
		message.Hide();
		common.Hide();
		EngineHost.Frame();
		// Unity's overloaded == makes a destroyed component compare equal to null, even though the
		// C# reference is still held.
		Assert.True(message == null);
		Assert.False(UIStation.Exist<MessageUI>());
		MessageUI fresh = UIStation.Class<MessageUI>();
		Assert.NotSame(message, fresh);
		Assert.False(fresh.HasPrefabObject);
		Assert.True(common != null && common.HasPrefabObject);
		Assert.Same(common, UIStation.Class<CommonUI>());
	}

	[Fact]
	public void ScreenRequestedWhileAnotherLoadsIsLoadedAfterIt()
	{
		StartWithScreens("CommonUI", "MaskUI");
		CommonUI first = UIStation.Class<CommonUI>();
		MaskUI second = UIStation.Class<MaskUI>();
		first.Show();
		second.StartMask(UI_Mask.eMaskType.Skill);

		int firstFrame = -1, secondFrame = -1;
		// Stops as soon as the second screen has its view, or after 30 frames, recording the first
		// frame at which each view appeared.
		for (int frame = 0; frame < 30 && secondFrame < 0; frame++)
		{
			EngineHost.Frame();
			if (firstFrame < 0 && first.HasPrefabObject) firstFrame = frame;
			if (secondFrame < 0 && second.HasPrefabObject) secondFrame = frame;
		}
		Assert.True(firstFrame >= 0 && secondFrame > firstFrame, "loaded at frames " + firstFrame + " and " + secondFrame);
		Assert.True(first.IsReady && second.IsReady);
	}

	[Fact]
	public void DialogButtonRunsItsActionAndTheNextDialogThenShows()
	{
		StartWithScreens("CommonUI");
		ShowAndWait<CommonUI>();

		int first = -1, second = -1;
		PromptDialog.Instance.ShowMessageAsk("第一個問題", i => first = i);
		PromptDialog.Instance.ShowMessageAsk("第二個問題", i => second = i);
		EngineHost.Frame();
		Assert.Equal("第一個問題", Driver.Find("UI_005(Clone)/L01").GetComponent<UILabel>().text);
		// Only the first question is on screen; the second waits in the queue.
		Assert.DoesNotContain("第二個問題", Driver.Show());

		Assert.True(Driver.Click("UI_005(Clone)/B01(Clone)"));
		// The tap reports 0 to the first dialog's callback only; the second's stays untouched
		// until it is shown and answered.
		Assert.Equal(0, first);
		Assert.Equal(-1, second);
		EngineHost.Frame();
		Assert.Equal("第二個問題", Driver.Find("UI_005(Clone)/L01").GetComponent<UILabel>().text);

		Assert.True(Driver.Click("UI_005(Clone)/B01(Clone)"));
		Assert.Equal(0, second);
		EngineHost.Frame();
		// With both dialogs answered, the dialog object is gone.
		Assert.Null(Driver.Find("UI_005(Clone)"));
	}

	[Fact]
	public void OrderedInvokeRunsOnePopupAtATime()
	{
		OrderedInvoke popups = new OrderedInvoke();
		string ran = "";
		// Remove with nothing queued runs nothing, and the next Add still runs at once.
		popups.Remove();
		popups.Add(() => ran += "A");
		Assert.Equal("A", ran);
		popups.Add(() => ran += "B");
		popups.Add(() => ran += "C");
		// While A counts as running, B and C wait.
		Assert.Equal("A", ran);
		popups.Remove();
		Assert.Equal("AB", ran);
		popups.Remove();
		// Removes past the end run nothing; D still runs at once afterwards, so surplus removes
		// leave no debt.
		popups.Remove();
		popups.Remove();
		Assert.Equal("ABC", ran);
		popups.Add(() => ran += "D");
		Assert.Equal("ABCD", ran);
	}

	[Fact]
	public void TheLoadingOfTheLowestKindIsOnTop()
	{
		LoadingUIModelList models = new LoadingUIModelList();
		models.AddModel(LoadingKind.GameUI);
		models.AddModel(LoadingKind.UpdateAndDownload);
		LoadingUIModel top;
		// UpdateAndDownload is on top even though it was added after GameUI, so the choice follows
		// the kind, not the order of adding.
		Assert.True(models.TryGetTopPriorityModle(out top));
		Assert.Equal(LoadingKind.UpdateAndDownload, top.Kind);
	}
}
