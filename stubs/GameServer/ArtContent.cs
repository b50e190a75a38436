// The file server's content: the game's files as the client keeps them in persistentDataPath, made from the text sources in _ART.
//
// Client path           source in _ART                 on-disk form
//   UI/<X>.unity3d        UI/Prefabs/<X>.prefab          the view text as it is
//   Manifest/<X>.bin      Manifest/<X>.txt               LZMA-alone of the text
//   Dat/<name>.bin        Dat/<name>.txt                 LZMA-alone of the binary records (TableText)
//   Atlas/<X>.o, Font/<X>.o, Sound/<X>.unity3d, Image/<X>.bin   the file as it is
// Every listed file travels LZMA-alone of its on-disk form, as a pack entry does; CommonFunction.FileWriteUncompressAllBytes
// decodes it once. The content version is the number in _ART/Version.txt: UpdateList.xml lists every file with that version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class ArtContent
{
	private readonly string _root;
	private readonly Dictionary<string, KeyValuePair<DateTime, byte[]>> _cache = new Dictionary<string, KeyValuePair<DateTime, byte[]>>();

	public ArtContent(string artRoot)
	{
		_root = Path.GetFullPath(artRoot);
	}

	public int Version
	{
		get { return int.Parse(File.ReadAllText(Path.Combine(_root, "Version.txt")).Trim()); }
	}

	/// <summary>Client paths of every file the content holds.</summary>
	public List<string> ListFiles()
	{
		List<string> files = new List<string>();
		AddFiles(files, "UI/Prefabs", "*.prefab", "UI/", ".unity3d");
		AddFiles(files, "Manifest", "*.txt", "Manifest/", ".bin");
		AddFiles(files, "Dat", "*.txt", "Dat/", ".bin");
		AddFiles(files, "Atlas", "*.o", "Atlas/", ".o");
		AddFiles(files, "Font", "*.o", "Font/", ".o");
		AddFiles(files, "Sound", "*.unity3d", "Sound/", ".unity3d");
		AddFiles(files, "Image", "*.bin", "Image/", ".bin");
		files.Sort(StringComparer.Ordinal);
		return files;
	}

	/// <summary>The text of UpdateList.xml: the version, then "0:path?version" for each file.</summary>
	public string UpdateList()
	{
		int version = Version;
		StringBuilder text = new StringBuilder(version.ToString());
		foreach (string file in ListFiles())
		{
			text.Append('\n').Append("0:").Append(file).Append('?').Append(version);
		}
		return text.ToString();
	}

	/// <summary>The file as it is sent: LZMA-alone of its on-disk form; null for a path the content lacks.</summary>
	public byte[] Transport(string clientPath)
	{
		string source = SourcePath(clientPath);
		if (source == null || !File.Exists(source))
		{
			return null;
		}
		DateTime stamp = File.GetLastWriteTimeUtc(source);
		lock (_cache)
		{
			KeyValuePair<DateTime, byte[]> cached;
			if (_cache.TryGetValue(clientPath, out cached) && cached.Key == stamp)
			{
				return cached.Value;
			}
		}
		byte[] bytes = File.ReadAllBytes(source);
		if (clientPath.StartsWith("Dat/"))
		{
			string name = Path.GetFileNameWithoutExtension(source);
			Type rowType = TableText.RowType(name);
			if (rowType == null)
			{
				throw new InvalidDataException(source + ": no table \"" + name + "\" in GameRegistry.TableSet");
			}
			bytes = Lzma(TableText.ToRecords(Encoding.UTF8.GetString(bytes), rowType, source));
		}
		else if (clientPath.StartsWith("Manifest/"))
		{
			bytes = Lzma(bytes);
		}
		bytes = Lzma(bytes);
		lock (_cache)
		{
			_cache[clientPath] = new KeyValuePair<DateTime, byte[]>(stamp, bytes);
		}
		return bytes;
	}

	private string SourcePath(string clientPath)
	{
		string folder = Path.GetDirectoryName(clientPath).Replace('\\', '/');
		string name = Path.GetFileNameWithoutExtension(clientPath);
		string ext = Path.GetExtension(clientPath);
		string source;
		if (folder == "UI" && ext == ".unity3d") source = "UI/Prefabs/" + name + ".prefab";
		else if ((folder == "Manifest" || folder == "Dat") && ext == ".bin") source = folder + "/" + name + ".txt";
		else if ((folder == "Atlas" || folder == "Font") && ext == ".o") source = clientPath;
		else if (folder == "Sound" && ext == ".unity3d") source = clientPath;
		else if (folder == "Image" && ext == ".bin") source = clientPath;
		else return null;
		string full = Path.GetFullPath(Path.Combine(_root, source));
		return full.StartsWith(_root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
	}

	private void AddFiles(List<string> files, string folder, string pattern, string clientFolder, string clientExt)
	{
		string dir = Path.Combine(_root, folder);
		if (!Directory.Exists(dir))
		{
			return;
		}
		foreach (string path in Directory.GetFiles(dir, pattern))
		{
			files.Add(clientFolder + Path.GetFileNameWithoutExtension(path) + clientExt);
		}
	}

	private static byte[] Lzma(byte[] bytes)
	{
		byte[] packed;
		if (!CompressProcess.EncodeLzma(bytes, out packed))
		{
			throw new InvalidDataException("LZMA encoding failed");
		}
		return packed;
	}
}
