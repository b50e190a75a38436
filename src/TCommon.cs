/*
 * Shared helpers that load JSON from Unity Resources or raw bytes with LitJson, check for private
 * IP addresses, unload asset bundles loaded through WWW, and build download and StreamingAssets
 * paths. The JSON loaders do not throw on bad data; they log through Debug.LogError and return
 * default or null.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;
using System.Text;
 
public static class TCommon
{
    public static T LoadJsonAtResources<T>(string resPath)
    {
        T value = default(T);
        // Resources.Load takes paths without extensions, so the extension is cut off, e.g.
        // Config/items.json becomes Config/items; a path with no extension is kept as it is.
        string path = resPath.Substring(0, resPath.Length - Path.GetExtension(resPath).Length);
        TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (textAsset == null || textAsset.bytes == null || textAsset.bytes.Length == 0)
        {
            Debug.LogError("載入檔案失敗：" + resPath);
        }
        else
        {
            value = LoadJson<T>(textAsset.bytes);

            // For a value-type T this test is never true, so only LoadJson's own log reports a
            // parse failure.
            if (value == null)
            {
                Debug.LogError(string.Format("讀取檔案失敗：{0}", resPath));
            }
        }

        return value;
    }

    //前面的函數是用資料夾跟檔名尋找
    public static T LoadJson<T>(byte[] bytes)
    {
        T value = default(T);
        if (bytes == null)
        {
            Debug.LogError("讀取資料失敗：空資料");
            return value;
        }

        try
        {
            using (MemoryStream msin = new MemoryStream(bytes))
            {
                // StreamReader also honours a byte order mark, so UTF-16 text with a BOM still
                // reads correctly.
                using (StreamReader sr = new StreamReader(msin, Encoding.UTF8))
                {
                    string projectData = sr.ReadToEnd();
                    // Any exception from parsing or from mapping to T is caught below and becomes
                    // the default value.
                    value = JsonMapper.ToObject<T>(projectData);

                    sr.Close();
                }

                msin.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("讀取資料失敗：{0}", e.Message));
            return value;
        }

        return value;
    }


    /// <summary>
    /// 根據檔案路徑 讀取文字檔 並轉成Json物件 (byte[]->JsonData)
    /// </summary>
    /// <param name="resPath">檔案路徑</param>
    /// <returns></returns>
    public static JsonData LoadJsonAtResources(string resPath)
    {
        JsonData jsonData = null;
        string path = resPath.Substring(0, resPath.Length - Path.GetExtension(resPath).Length);
        TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (textAsset == null || textAsset.bytes == null || textAsset.bytes.Length == 0)
        {
            Debug.LogError("載入檔案失敗：" + resPath);
        }
        else
        {
            jsonData = LoadJson(textAsset.bytes);
            if (jsonData == null)
            {
                Debug.LogError(string.Format("讀取檔案失敗：{0}", resPath));
            }
        }

        return jsonData;
    }
    /// <summary>
    /// 轉成json物件 (ByteData->JsonData)
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static JsonData LoadJson(byte[] bytes)
    {
        if (bytes == null)
        {
            Debug.LogError("讀取失敗：null");
            return null;
        }

        JsonData jsonData = null;

        try
        {
            using (MemoryStream msin = new MemoryStream(bytes))
            {
                using (StreamReader sr = new StreamReader(msin, Encoding.UTF8))
                {
                    string projectData = sr.ReadToEnd();
                    // Returns the untyped JsonData tree instead of mapping it to a class.
                    jsonData = JsonMapper.ToObject(projectData);
                    sr.Close();
                }
                msin.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("讀取失敗：{0}", e.Message));
            return jsonData;
        }

        return jsonData;
    }

    /// <summary>
    /// 內網IP
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static bool IsPrivateIP(uint ip)
    {
        // Compares the address as one 32-bit number against three inclusive ranges; any value
        // outside all three returns false.
        if (0x0A000000 <= ip && ip <= 0x0AFFFFFF)
        {
            return true;
        }
        if (0xAC100000 <= ip && ip <= 0xAC1FFFFF)
        {
            return true;
        }
        if (0xC0A80000 <= ip && ip <= 0xC0A8FFFF)
        {
            return true;
        }
        return false;
    }
    public static bool IsPrivateIP(string strIP)
    {
        // Only the substring 192.168. is tested, anywhere in the text; the numeric ranges of the
        // uint overload are not checked here.
        if (strIP.Contains("192.168."))
        {
            return true;
        }
        return false;

    }

    public static void UnloadAssetBundle(WWW loader, bool isUloadImmediate)
    {
        UnloadAssetBundle(loader, loader.assetBundle, isUloadImmediate);
    }

    public static void UnloadAssetBundle(WWW loader, AssetBundle assetBundle, bool isUloadImmediate)
    {
        // assetBundle.Unload如果出錯 Dispose就不會被呼叫，導致佔用的記憶體不會被釋放
        // 偏偏這個問題只有安卓會遇到
        try
        {
            if (assetBundle != null)
            {
                assetBundle.Unload(isUloadImmediate);
            }
        }
        catch (Exception e)
        {
            // assetBundle is non-null here, since the catch can only follow a throw from Unload.
            Debug.LogError(string.Format("Assetbundle Unload {0} error!!\n{1}\n{2}", assetBundle.name, e.Message, e.StackTrace));
        }

        // A loader that reported an error is not disposed.
        if (loader != null && string.IsNullOrEmpty(loader.error))
        {
            loader.Dispose();
        }
    }

    /// <summary>
    /// 編碼Url
    /// </summary>
    /// <param name="filePath">檔案路徑</param>
    /// <returns></returns>
    public static string EncodeDownloadUrl(string filePath)
    {
        // 上傳的內容格式
        string encodeUrl = "QueenChamber/" + AppSettings.MainVersion.ToString() + "/Android/" + filePath;
        // Appends App.fileGuid as a query value so each guid gives a distinct URL: a.bundle gets
        // ?guid, while a.bundle?x=1, which already has a query, gets &t=guid.
        if (filePath.IndexOf('?') < 0)
        {
            return encodeUrl + string.Format("?{0}", App.fileGuid);
        }
        else
        {
            return encodeUrl + string.Format("&t={0}", App.fileGuid);
        }
    }

    /// <summary>
    /// 取得streamingAssets路徑
    /// </summary>
    /// <param name="assetPath"></param>
    /// <returns></returns>
    public static string GetStreamingAssetPath(string assetPath)
    {
        // Path.Combine returns assetPath unchanged when it is rooted, so an absolute path bypasses
        // streamingAssetsPath.
        string path = Path.Combine(Application.streamingAssetsPath, assetPath);
        return path;
    }
}
