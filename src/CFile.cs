using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


public class CAssetModificationListener
{
    public delegate void WillSaveAssetsListener(string[] arPaths);
    public static WillSaveAssetsListener OnWillSaveAssetsListener;
}


public class CFile
{
	public static bool ExistsDir (string path)
	{
		return Directory.Exists (path);
	}

	public static bool Exists (string path)
	{
		return File.Exists (path);
	}

    public static void DeleteDir (string path)
    {
        Directory.Delete(path);
    }

    public static void Delete(string path)
    {
        File.Delete(path);
    }

    public static void DisableBackupFlag (string path)
    {
#if UNITY_5 || UNITY_IOS
#else
		if (Directory.Exists (path) == false && File.Exists (path) == false) {
			return;
		}

		var att = File.GetAttributes (path);
		att |= FileAttributes.NotContentIndexed;
		File.SetAttributes (path, att);
#endif
    }

    public static void DisableBackupFlag()
    {
        DisableBackupFlag(Application.persistentDataPath);
        DisableBackupFlag(System.IO.Path.GetDirectoryName(Application.temporaryCachePath));
    }

    public static void CreateDirectory(string path)
    {
        if (!CFile.ExistsDir(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void WriteAllBytes(string path, byte[] bytes)
    {
        File.WriteAllBytes(path, bytes);
    }

    public static string[] GetSortDirectory(string searchDir)
    {
        string[] files = Directory.GetDirectories(searchDir, "*.*");
        Array.Sort(files);
        return files;
    }

    public static string[] GetSortDirectories(string searchDir)
    {
        string[] rootDir = Directory.GetDirectories(searchDir, "*.*");
        List<string> results = new List<string>(rootDir);
        string[] subDir;
        for (int i = 0 ; i < results.Count ; i++)
        {
            subDir = Directory.GetDirectories(results[i], "*.*");
            if (subDir.Length > 0)
            {
                results.InsertRange(i + 1, subDir);
            }
        }
        results.Sort();
        return results.ToArray();
    }
    public static List<string> GetSortFiles(string searchDir, string searchPattern)
    {
        string[] rootDir = GetSortDirectories(searchDir);

        string[] files;
        List<string> results = new List<string>();
        foreach (string itemDir in rootDir)
        {
            files = Directory.GetFiles(itemDir, searchPattern);
            Array.Sort(files);
            results.AddRange(files);
        }
        files = Directory.GetFiles(searchDir, searchPattern);
        Array.Sort(files);
        results.AddRange(files);
        return results;
    }

    public static void Copy(string sourcePath, string targetPath)
    {
        try
        {
            string fileDir = Path.GetDirectoryName(targetPath);
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }
            File.Copy(sourcePath, targetPath, true);
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("複製檔案失敗：{0}  錯誤訊息={1}", sourcePath, ex.Message));
        }
    }
};
