using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using Xunit;

public class ContentTests
{
	public class TestPart
	{
		public byte Kind;
		public uint Amount;
	}

	/// <summary>
	/// RowHeader's columns name these fields, with Parts[i].Kind for array elements. The MarshalAs
	/// sizes give every record the same length.
	/// </summary>
	public class TestRow
	{
		public ushort ID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		public string Name;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public TestPart[] Parts;
		public bool Flag;
	}

	private const string RowHeader = "ID\tName\tParts[0].Kind\tParts[0].Amount\tParts[1].Kind\tParts[1].Amount\tFlag\n";

	private static byte[] Records(string rows)
	{
		return TableText.ToRecords(RowHeader + rows, typeof(TestRow), "test");
	}

	private static BundleListFormat List(string text)
	{
		return ResourceDownloader.ConvertListToDict(ResourceDownloader.ReadUpdateList(Encoding.UTF8.GetBytes(text)));
	}

	[Fact]
	public void TableTextRecordsReadBackThroughLoadTableData()
	{
		// The input has row 7 with every cell, an empty line, and row 9 with only two cells. The
		// result holds two records, so the empty line yields none.
		byte[] bytes = Records("7\t女王\t1\t300\t2\t70000\t1\n\n9\t密室的女王陛下\n");

		// ushort 2 + 4 UTF-16 chars 8 + two parts of (byte 1 + uint 4) + bool 1, little-endian, end to end.
		Assert.Equal(2 * 21, bytes.Length);
		Assert.Equal(new byte[] { 7, 0 }, new[] { bytes[0], bytes[1] });
		// A name shorter than its SizeConst is padded with zero chars, which reading back drops
		// again.
		Assert.Equal("女王\0\0", Encoding.Unicode.GetString(bytes, 2, 8));

		TestRow[] rows = CommonFunction.LoadTableData<TestRow>(bytes);
		Assert.Equal(2, rows.Length);
		Assert.Equal("女王", rows[0].Name);
		Assert.Equal(2, rows[0].Parts[1].Kind);
		Assert.Equal(70000u, rows[0].Parts[1].Amount);
		Assert.True(rows[0].Flag);
		// Too long a string is cut to its SizeConst; missing cells are zero.
		Assert.Equal("密室的女", rows[1].Name);
		Assert.Equal(0u, rows[1].Parts[0].Amount);
		Assert.False(rows[1].Flag);

		// Null input gives an empty array, not null.
		Assert.Empty(CommonFunction.LoadTableData<TestRow>(null));
		// Rows may lack cells, so this throw comes from a header that lacks TestRow's other
		// columns.
		Assert.Throws<InvalidDataException>(() => TableText.ToRecords("ID\tName\n1\tx", typeof(TestRow), "test"));
	}

	[Fact]
	public void TableFieldSortsByKeyAndStopsAtADuplicate()
	{
		IGameTableLoadStrategy table = new TableField<TestRow>("test");
		Assert.True(table.Load(Records("9\t九\n2\t二\n5\t五")));

		// GetList keeps the file order 9, 2, 5, while GetData finds a row by its ID.
		Assert.Equal(new ushort[] { 9, 2, 5 }, TableData.GetList<TestRow>().ConvertAll(r => r.ID).ToArray());
		Assert.Equal("五", TableData.GetData<TestRow>(5).Name);
		TestRow missing;
		Assert.False(TableData.GetData(3, out missing));
		Assert.Null(missing);

		// The second 4 makes Load fail. Row 1, which comes before that duplicate, can still be
		// read.
		Assert.False(table.Load(Records("4\ta\n1\tb\n4\tc")));
		Assert.Equal("b", TableData.GetData<TestRow>(1).Name);
	}

	[Fact]
	public void UpdateListsReadSaveAndMerge()
	{
		// The first line holds the version; each further line is pack:path?number, and the pack is
		// kept as a char.
		BundleListFormat list = ResourceDownloader.ReadUpdateList(Encoding.UTF8.GetBytes("3\n0:UI/LoginUI.unity3d?3\n1:Dat/head.bin?2"));
		Assert.Equal(3, list.version);
		Assert.Equal('1', list.bundles[1].Pack);
		Assert.Equal("Dat/head.bin", list.bundles[1].FilePath);
		Assert.Equal(2, list.bundles[1].VerNum);
		Assert.Equal(0, ResourceDownloader.ReadUpdateList((byte[])null).version);
		// A line without a pack prefix makes the whole list null.
		Assert.Null(ResourceDownloader.ReadUpdateList(Encoding.UTF8.GetBytes("3\nUI/LoginUI.unity3d")));

		string saved = Path.Combine(TestEnv.NewFolder(), "UpdateList.xml");
		ResourceDownloader.SaveUpdateList(list, saved);
		Assert.Equal(2, ResourceDownloader.ReadUpdateList(saved).bundles.Count);

		// MergeUpdateList belongs to the component, so a GameObject hosts it and is destroyed in
		// finally.
		GameObject host = new GameObject("downloader");
		ResourceDownloader downloader = host.AddComponent<ResourceDownloader>();
		try
		{
			// Entries newer than the current version are added or take the newer number; older ones are skipped.
			BundleListFormat current = List("1\n0:Dat/head.bin?1");
			// Arial.o?1 is not above the current version 1, so it is dropped, while head.bin rises
			// from 1 to 2.
			downloader.MergeUpdateList(current, List("2\n0:Dat/head.bin?2\n0:UI/LoginUI.unity3d?2\n0:Font/Arial.o?1"));
			Assert.Equal(2, current.version);
			Assert.Equal(new[] { "Dat/head.bin", "UI/LoginUI.unity3d" }, current.bundles.ConvertAll(b => b.FilePath).ToArray());
			Assert.Equal(2, current.dict["Dat/head.bin"].VerNum);

			// Up to date: the server's list adds nothing.
			BundleListFormat done = List("2");
			downloader.MergeUpdateList(done, List("2\n0:Dat/head.bin?2"));
			Assert.Empty(done.bundles);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(host);
		}
	}

	[Fact]
	public void SettingsStopAtAMissingKey()
	{
		// The project's Config.xml is loaded first and again in finally, so other tests see its
		// settings.
		byte[] config = File.ReadAllBytes(Path.Combine(TestEnv.ProjectDir, "Assets", "Resources", "Config.xml"));
		try
		{
			AppSettings.LoadSettings(config);
			// MainVersion and FTP come from this text, but AnswerTime stays 10 instead of 20.0, so
			// reading stops before that key.
			AppSettings.LoadSettings(Encoding.UTF8.GetBytes("{\"DEBUG\":1,\"BundleVersionCode\":7,\"MainVersion\":205,\"FTP\":3,\"AnswerTime\":20.0}"));
			Assert.Equal(205, AppSettings.MainVersion);
			Assert.Equal(3, AppSettings.FTP);
			Assert.Equal(10f, AppSettings.AnswerTime);
		}
		finally
		{
			AppSettings.LoadSettings(config);
		}
	}

	[Fact]
	public void FirstStartDownloadsTheContentAndSecondStartNothing()
	{
		string dir = TestEnv.NewFolder();
		string persistent = Path.Combine(dir, "persistent");
		string assets = Path.Combine(TestEnv.ProjectDir, "Assets");
		FileServer server = ServerSetup.StartFileServer(assets);
		try
		{
			// The first start unpacks the content, and the saved list is at the art version with
			// nothing pending.
			StartToLogin(persistent, dir);
			Assert.True(GameLaunchTask.Instance.IsUncompressUpdateBundle);
			BundleListFormat saved = ResourceDownloader.ReadUpdateList(Path.Combine(persistent, "UpdateList.xml"));
			Assert.Equal(new ArtContent(Path.Combine(assets, "_ART")).Version, saved.version);
			Assert.Empty(saved.bundles);
			Assert.True(File.Exists(Path.Combine(persistent, "Dat", "head.bin")));

			// Write times are kept so the second start can be checked for rewritten files.
			Dictionary<string, DateTime> written = new Dictionary<string, DateTime>();
			foreach (string file in Directory.GetFiles(persistent, "*", SearchOption.AllDirectories))
			{
				written[file] = File.GetLastWriteTimeUtc(file);
			}

			StartToLogin(persistent, dir);
			Assert.False(GameLaunchTask.Instance.IsUncompressUpdateBundle);
			foreach (string folder in new[] { "UI", "Dat", "Manifest", "Atlas", "Font", "Sound" })
			{
				foreach (string file in Directory.GetFiles(Path.Combine(persistent, folder)))
				{
					Assert.Equal(written[file], File.GetLastWriteTimeUtc(file));
				}
			}

			// A table that can't be read, the last one too, is skipped and the start goes on.
			File.Delete(Path.Combine(persistent, "Dat", "head.bin"));
			StartToLogin(persistent, dir);
		}
		finally
		{
			server.Stop();
		}
	}

	/// <summary>
	/// Starts the game, then runs at most 60 steps of EngineHost.Run(0.5f) until LoginUI is shown.
	/// Downloading must also be done by then.
	/// </summary>
	private static void StartToLogin(string persistent, string dir)
	{
		TestEnv.Start(persistent, Path.Combine(dir, "cache"));
		for (int i = 0; i < 60 && !(UIStation.Exist<LoginUI>() && UIStation.Class<LoginUI>().Visible); i++)
		{
			EngineHost.Run(0.5f);
		}
		Assert.True(UIStation.Exist<LoginUI>() && UIStation.Class<LoginUI>().Visible, "LoginUI is not shown");
		Assert.True(ResourceDownloader.Instance.IsDone);
	}
}
