// Makes what ships in StreamingAssets: the pack a first start unpacks, AssetBundle.xml and UpdateList.xml, with the project's own CompressProcess and CompressBundle.
using System;
using System.Collections.Generic;
using System.IO;

public static class PackMaker
{
	/// <summary>The version of the app's own UpdateList.xml; _ART/Version.txt must be higher, so a first start downloads the content.</summary>
	public const int AppListVersion = 1;

	// What must exist before the first download, besides the fonts FontStation waits for: the control list, and the
	// views and atlases (their GlobalData.AtlasList rows) of FtpLoadingUI and LoadingUI, shown while unpacking and
	// downloading.
	private static readonly string[] PackFiles =
	{
		"Manifest/ControlList.bin",
		"UI/FtpLoadingUI.unity3d",
		"UI/LoadingUI.unity3d",
		"Atlas/Atlas_00.o",
		"Atlas/Atlas_01.o",
	};

	// Kept in persistentDataPath, so that a start with the content up to date downloads nothing: the client fetches them
	// whenever they are missing there, and writes a downloaded copy only when it is listed.
	private static readonly string[] ResourceFiles = { "Config.xml", "GameIP.xml" };

	public static void Make(string assets)
	{
		ArtContent content = new ArtContent(Path.Combine(assets, "_ART"));
		if (content.Version <= AppListVersion)
		{
			throw new InvalidDataException("_ART/Version.txt must be higher than " + AppListVersion);
		}
		string staging = Path.Combine(Path.GetTempPath(), "packs-" + Guid.NewGuid().ToString("N"));
		List<string> files = content.ListFiles().FindAll(f => f.StartsWith("Font/"));
		files.AddRange(PackFiles);
		foreach (string file in files)
		{
			byte[] bytes = content.Transport(file);
			if (bytes == null)
			{
				throw new FileNotFoundException("No content for " + file);
			}
			Stage(staging, file, bytes);
		}
		foreach (string file in ResourceFiles)
		{
			byte[] bytes;
			CompressProcess.EncodeLzma(File.ReadAllBytes(Path.Combine(assets, "Resources", file)), out bytes);
			Stage(staging, file, bytes);
			files.Add(file);
		}

		string streaming = Path.Combine(assets, "StreamingAssets");
		Directory.CreateDirectory(streaming);
		CompressBundle bundle = new CompressBundle();
		BundleInfo[] infos = files.ConvertAll(f => new BundleInfo { FilePath = f }).ToArray();
		foreach (object entry in bundle.Write(staging + "/", infos, Path.Combine(streaming, "0-FilePack.zip"), 0))
		{
		}
		File.WriteAllText(Path.Combine(streaming, "AssetBundle.xml"), bundle.bundleText);
		File.WriteAllText(Path.Combine(streaming, "UpdateList.xml"), AppListVersion.ToString());
		Directory.Delete(staging, true);
		Console.WriteLine("StreamingAssets: " + bundle.bundleText + ", UpdateList.xml " + AppListVersion);
	}

	private static void Stage(string staging, string file, byte[] bytes)
	{
		string path = Path.Combine(staging, file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
	}
}
