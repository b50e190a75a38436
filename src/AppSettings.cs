using UnityEngine;
using LitJson;
using System;

/// <summary>
/// 遊戲設定資料
/// </summary>
public class AppSettings : ScriptableObject
{
    private const byte ANDROID = 1;
    private const byte IOS = 2;

    public byte AndroidPlatform;
    public byte iOSPlatform;

    /// <summary>
    /// 除錯協助模式啟用
    /// </summary>
    public static int DEBUG { get; private set; }

    /// <summary>
    /// Android 那端輸入的唯一識別碼
    /// </summary>
    public static int BundleVersionCode { get; private set; } //Query

    /// <summary>
    /// 遊戲當前主版號
    /// // ex:113
    /// </summary>
    public static int MainVersion { get; private set; }

    /// <summary>
    /// 遊戲當前子版號
    /// ex: 2720
    /// 123.2720
    /// </summary>
    public static int FTP { get; private set; } //Query

    /// <summary>
    /// 切換遊戲溝通時一次任務下載與存入檔案數
    /// </summary>
    public static int MissionCompleted { get; private set; } //Query

    /// <summary>
    /// 略過新手任務
    /// </summary>
    public static int OpenSkipTask { get; private set; }

    /// <summary>
    /// 是否啟用輕廣告系統
    /// 非0時為廣告編號
    /// 0:close ,1:Unity 2:OpenFeint 
    /// </summary>
    public static int AdvertiseState { get; private set; } //Query
    /// <summary>
    /// Values below 1 are returned unchanged. Every value of 1 or more becomes 1, so both 1 and 2
    /// give 1.
    /// </summary>
    public static int AdvertisePlatform
    {
        // 過度Unity=>0 然後OpenFeint=>1
        get
        {
            if (AdvertiseState < 1)
            { return AdvertiseState; }
            else
            { return 1; }
        }
    }

    /// <summary>
    /// 猜答案時間限制
    /// </summary>
    public static float AnswerTime { get; private set; }

    /// <summary>
    /// facebook feed link 連結位置
    /// </summary>
    public static string FBFeedLinkUrl { get; private set; }

    /// <summary>
    /// 開啟帳號功能功能
    /// </summary>
    public static int UserAccountEnabled { get; private set; }

    /// <summary>
    /// 不連線Game Function -> WebAPI
    /// 離線模式
    /// ConnectLight function 
    /// </summary>
    public static int ConnectLightDisabled { get; private set; }

    /// <summary>
    /// 是否開啟公布欄，若開啟轉跳該連結
    /// </summary>
    public static int BulletinDisabled { get; private set; }
    public static string BulletinUrl { get; private set; }

    /// <summary>
    /// 是否啟用Goodies功能，若啟用則指定的連結進入
    /// </summary>
    public static int GoodiesDisabled { get; private set; }
    public static string GoodiesUrl { get; private set; }

    /// <summary>
    /// 是否啟用讀取郵件功能開關
    /// Mail=1;
    /// </summary>
    public static bool MailFlag { get; private set; }

    /// <summary>
    /// Read by HomeBanner: whether the home banner is off, and the update number it remembers the
    /// banner by. The settings file holds neither, so both keep their defaults.
    /// </summary>
    public static bool DAREN_BANNER_DISABLED { get; private set; }
    public static int ShortUpdateNumber { get; private set; }

    /// <summary>
    /// MainVersion 113 with FTP 2720 gives "Ver 1.13-2720". The minor part is not zero-padded, so
    /// 105 gives "1.5".
    /// </summary>
    public static string ShowVersion
    {
        get
        {
            int pre = MainVersion / 100;
            int last = MainVersion % 100;
            return string.Format("Ver {0}.{1}-{2}", pre, last, FTP);
        }
    }

    //[REL檢查FTP,廣告是否開啟,密鑰是否一致]   
    public static int GetFtpPlatformID()
    {
        int fromVersionFile = MainVersion;
        //REL.總長度[9]：第123版[start:3]第9子版號[start:4]不足用0補齊，第1平台{2:andriod,3:ios}
        int value = 200000000 + fromVersionFile * 1000 + FTP;
        return value;
    }

    /// <summary>
    /// Same split as ShowVersion, without the prefix and FTP. 113 gives "1.13".
    /// </summary>
    public static string AppVersion
    {
        get
        {
            int pre = MainVersion / 100;
            int last = MainVersion % 100;
            return string.Format("{0}.{1}", pre, last);
        }
    }
    public static string AppVersionWithFtpID
    {
        get
        {
            int pre = MainVersion / 100;
            int last = MainVersion % 100;
            return string.Format("{0}.{1}-{2}", pre, last, FTP);
        }
    }


    //[資料處理]

    /// <summary>
    /// 編輯器上讀取設定檔
    /// </summary>
    public static void LoadSettingsAtResources()
    {
        JsonData jsonData = TCommon.LoadJsonAtResources("Config.xml");
        LoadSettings(jsonData);
    }

    /// <summary>
    /// 讀取設定檔
    /// </summary>
    /// <param name="bytes"></param>
    public static void LoadSettings(byte[] bytes)
    {
        JsonData jsonData = TCommon.LoadJson(bytes);
        LoadSettings(jsonData);
    }

    /// <summary>
    /// Keys are read in order. A missing key or wrong type throws at that key, so earlier fields
    /// take the new values and later ones keep the old values. The error is only logged.
    /// </summary>
    public static void LoadSettings(JsonData data)
    {
        if (data == null)
        {
            Debug.LogError("轉換資料失敗：null");
            return;
        }
        try
        {
            DEBUG = (int)data["DEBUG"];
            BundleVersionCode = (int)data["BundleVersionCode"];
            MainVersion = (int)data["MainVersion"];
            FTP = (int)data["FTP"];
            MissionCompleted = (int)data["MissionCompleted"];
            OpenSkipTask = (int)data["OpenSkipTask"];
            AdvertiseState = (int)data["AdvertiseState"];
            // The JSON must hold a real number here, such as 10.0. A plain 10 is read as an int
            // and the cast throws.
            AnswerTime = (float)((double)data["AnswerTime"]);
            FBFeedLinkUrl = (string)data["FBFeedLinkUrl"];
            UserAccountEnabled = (int)data["UserAccountEnabled"];
            ConnectLightDisabled = (int)data["ConnectLightDisabled"];
            BulletinDisabled = (int)data["BulletinDisabled"];
            BulletinUrl = (string)data["BulletinUrl"];
            GoodiesDisabled = (int)data["GoodiesDisabled"];
            GoodiesUrl = (string)data["GoodiesUrl"];
            // Any non-zero value turns mail on.
            MailFlag = ((int)data["MailFlag"] != 0);
        }
        catch (System.Exception e)
        {
            Debug.LogError("轉換資料失敗：" + e.Message);
        }
    }
}
