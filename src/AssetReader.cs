/*
 * Resolves asset paths against Application.persistentDataPath plus "/", so "Sound/a.unity3d"
 * becomes "<persistentDataPath>/Sound/a.unity3d". The same path is either returned, opened
 * synchronously as an AssetBundle, or read as raw bytes through CFile.
 */
using UnityEngine;

public class AssetReader
{
    /// <summary>
    /// 取得該檔案的讀取路徑
    /// </summary>
    /// <param name="assetPath"></param>
    public static string GetReadPath(string assetPath)
    {
        string directlyPath = Application.persistentDataPath + "/";
        string assetNotFoundPath = directlyPath + assetPath;
        return assetNotFoundPath;
    }

    /// <summary>
    /// 建立單機版資源物件
    /// </summary>
    /// <param name="assetPath"></param>
    public static AssetBundle CreateAssetBundle(string assetPath)
    {
        string directlyPath = Application.persistentDataPath + "/";
        string assetNotFoundPath = directlyPath + assetPath;
        AssetBundle assetTmp = AssetBundle.CreateFromFile(assetNotFoundPath);

        return assetTmp;
    }

    public static byte[] LoadAllBytes(string assetPath)
    {
        string directlyPath = Application.persistentDataPath + "/";
        string assetNotFoundPath = directlyPath + assetPath;

        byte[] t = CFile.ReadAllBytes(assetNotFoundPath);

        return t;
    }
}
