// The host's hands and eyes: finds objects by path, taps them, types into inputs and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Driver
{
	/// <summary>Sets the folders and starts the program from GameLaunch, as the phone's scene does.</summary>
	public static GameObject Start(string projectDir, string persistentDir, string cacheDir)
	{
		string assets = Path.Combine(projectDir, "Assets");
		Directory.CreateDirectory(persistentDir);
		Directory.CreateDirectory(cacheDir);
		EngineHost.Reset();
		EngineHost.Configure(Path.Combine(assets, "Resources"), Path.Combine(assets, "StreamingAssets"), persistentDir, cacheDir, assets);
		GameObject root = new GameObject("GameLaunch");
		root.AddComponent<GameLaunch>();
		return root;
	}

	/// <summary>Full path of an object from its root, names joined by '/'.</summary>
	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The first active object whose full path is PATH or ends with "/PATH"; "PATH#N" takes the N-th such object.</summary>
	public static GameObject Find(string path)
	{
		int nth = 1;
		int mark = path.LastIndexOf('#');
		if (mark > 0 && int.TryParse(path.Substring(mark + 1), out nth))
		{
			path = path.Substring(0, mark);
		}
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject root in EngineHost.Roots)
		{
			Find(root.transform, path, found);
		}
		return nth >= 1 && nth <= found.Count ? found[nth - 1] : null;
	}

	private static void Find(Transform t, string path, List<GameObject> found)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		string full = PathOf(t);
		if (full == path || full.EndsWith("/" + path, StringComparison.Ordinal))
		{
			found.Add(t.gameObject);
		}
		foreach (Transform child in t)
		{
			Find(child, path, found);
		}
	}

	public static bool Click(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("click: no active object at " + path);
			return false;
		}
		UICamera.Tap(go);
		return true;
	}

	public static bool Type(string path, string text)
	{
		GameObject go = Find(path);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null)
		{
			Console.WriteLine("type: no active input at " + path);
			return false;
		}
		input.Submit(text);
		return true;
	}

	/// <summary>The active screen tree: each active object with its label text, sprite and button state.</summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in EngineHost.Roots)
		{
			Show(root.transform, 0, text);
		}
		return text.ToString();
	}

	private static void Show(Transform t, int depth, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		text.Append(' ', depth * 2).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null)
		{
			text.Append(" \"").Append(label.text).Append('"');
		}
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
		{
			text.Append(" <").Append(sprite.spriteName).Append('>');
		}
		UIInput input = t.GetComponent<UIInput>();
		if (input != null)
		{
			text.Append(" [input \"").Append(input.value).Append("\"]");
		}
		UIButton button = t.GetComponent<UIButton>();
		if (button != null)
		{
			text.Append(button.isEnabled ? " [button]" : " [button off]");
		}
		text.Append('\n');
		foreach (Transform child in t)
		{
			Show(child, depth + 1, text);
		}
	}

	/// <summary>Runs one command line; returns false on "quit".</summary>
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		string[] parts = line.Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click":
				Click(rest);
				break;
			case "type":
				int space = rest.IndexOf(' ');
				Type(space < 0 ? rest : rest.Substring(0, space), space < 0 ? "" : rest.Substring(space + 1));
				break;
			case "show":
				Console.Write(Show());
				break;
			case "wait":
				EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "pause":
				// What the phone's system sends when the app goes to the background (on) and comes back (off).
				EngineHost.SendToAll("OnApplicationPause", rest == "on");
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
		return true;
	}
}
