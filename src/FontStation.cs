/*
 * Loads the ten font AssetBundles listed in fontList from Application.persistentDataPath.
 * LoadFonts starts one coroutine per font, and each coroutine reads "Font/<name>.o" through WWW or
 * AssetBundle.CreateFromFile and stores the bundle in that font's FontREF. The loads run
 * concurrently, so callers poll IsFontReady until every bundle is present. Awake records the
 * instance, and OnDestroy unloads every loaded bundle along with its assets.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 載入客戶端下載資源
/// </summary>
public class FontStation : MonoBehaviour
{
    public class FontREF
    {
        public string fontName;
        /// <summary>
        /// Null until LoadFont succeeds for this font; IsFontReady and OnDestroy test it with
        /// Unity's bool conversion.
        /// </summary>
        public AssetBundle assetBundle;

        public FontREF( string fontName )
        {
            this.fontName = fontName;
        }
    }
    // 是否使用（壓縮資源conpress）
    // true: 解壓縮使用
    // false: 直接使用未壓縮
    private const bool _IsAssetCompression = true;
    
    // 字型列表
    private FontREF[] fontList = new FontREF[]
    {
        new FontREF("Arial"),
        new FontREF("DFLiHei-Bd-WIN-BF"),
        new FontREF("dftt-b7"),
        new FontREF("DF-w5"),
        new FontREF("number01"),
        new FontREF("number02"),
        new FontREF("number03"),
        new FontREF("number04"),
        new FontREF("number05"),
        new FontREF("number06")
    };

    /// <summary>
    /// 判斷字型是否壓縮
    /// </summary>
    public static bool IsAssetCompression
    {
        get { return _IsAssetCompression; }
    }

    /// <summary>
    /// 目前的實例
    /// </summary>
    public static FontStation Instance { get; private set; }

    /// <summary>
    /// 記錄實例
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    
    /// <summary>
    /// 關閉時銷毀字型資料
    /// </summary>
    private void OnDestroy()
    {
        foreach (FontREF font in fontList)
        {
            if (font.assetBundle)
            {
                // Unload(true) also destroys the fonts loaded from the bundle, so text that still
                // uses them loses its font.
                font.assetBundle.Unload(true);
            }
        }
    }
    
    /// <summary>
    /// 載入字型
    /// </summary>
    public void LoadFonts()
    {
        CommonFunction.DebugMsg("字型準備載入");

        for (int i = 0; i < fontList.Length; i++)
        {
            FontREF fontRef = fontList[i];
            // For example, "Arial" becomes "Font/Arial.o".
            string fontPathRelative = "Font/" + fontRef.fontName + ".o";

            // load from local directory.
            StartCoroutine(LoadFont( i, fontPathRelative ));
        }
    }
    
    /// <summary>
    /// 讀取是否已全數載入
    /// </summary>
    public bool IsFontReady
    {
        get
        {
            foreach (FontREF font in fontList)
            {
                // A failed load leaves assetBundle null, so this stays false until the font is
                // loaded again.
                if (!font.assetBundle)
                {
                    return false;
                }
            }

            return true;
        }
    }    
    
    /// <summary>
    /// 由MonoBehaviour的StartCoroutine呼叫，用來載入指定的字型檔
    /// </summary>
    /// <param name="fontPath"></param>
    private IEnumerator LoadFont( int tag, string fontPath )
    {
        if (string.IsNullOrEmpty(fontPath))
        {
            yield break;
        }

        // Used only in log messages; for example, "Font/number01.o" gives "number01".
        string fontName = Path.GetFileNameWithoutExtension(fontPath);
        CommonFunction.DebugMsg("準備載入字型：" + fontName);

        string filePath;
        if (!GlobalDefine.LOAD_FTP)
        {
            filePath = Path.Combine(Application.persistentDataPath, fontPath);
        }
        else
        {
            filePath = Path.Combine(Application.persistentDataPath, fontPath);
        }

        AssetBundle assetBundle = null;
        string error = null;
        // The compression constant is true, so fonts are read through WWW with a file URL rather
        // than CreateFromFile.
        if (IsAssetCompression)
        {
            // WWW with "file:///..." argument readed latest file, it is weired.
            //由於 Android 跟 iOS 都必須使用 Application.persistentDataPath 作為下載的目錄，為了跨平台過編譯，這裡使用WWW的方式讀取資料，不直接讀取
            filePath = "file:///" + filePath;
            WWW www = new WWW(filePath);	//路徑前一定要帶"file://"否則會出現File Not Found
            yield return www;

            // load successed.
            if (www.error == null && www.assetBundle)
            {
                // Taken only when WWW reports no error and actually produced a bundle.
                assetBundle = www.assetBundle;
            }
            else
            {
                error = www.error;
            }
            www.Dispose();
        }
        else
        {
            try
            {
                assetBundle = AssetBundle.CreateFromFile(filePath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        // On success the bundle is stored and the coroutine ends; otherwise control falls through
        // to the error log.
        if (assetBundle != null && error == null)
        {
            fontList[tag].assetBundle = assetBundle;

            if (fontList[tag].assetBundle)
            {
                CommonFunction.DebugMsg("字型已載入：" + fontName);
                // 段落入口
                yield break;
            }        
        }

        // 字型載入失敗
        if (error != null)
        {
            // Includes WWW's or the exception's message when there is one; a missing bundle with
            // no error gets the shorter message.
            Debug.LogError(string.Format("字型載入失敗：{0}  錯誤訊息：{1}", fontName, error));
        }
        else
        {
            Debug.LogError(string.Format("字型載入失敗：{0}", fontName));
        }
    }
}
