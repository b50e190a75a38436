/*
 * Chooses the entry-ticket banner for the chamber and caches the choice in PlayerPrefs under the
 * Banner_*_217 keys. The Data getter first checks the cached ID against the banner table and a
 * stored "id|ID|date|RecordDate" signature. It then prefers the banner of an installed app.
 * Otherwise it takes the first downloadable banner that is in the table, is not already installed
 * and has an IMEI requirement the device meets. IsEnterIsland turns a banner and the
 * Banner_Open_217 flag into an InstallStateType and returns true unless that state is None.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

/// <summary>
/// 啟動密室入場券介面
/// </summary>
[AddComponentMenu("UI/ChamberTicket")]
public class ChamberTicket
{
    /// <summary>
    /// 入場券id
    /// </summary>
    public int BannerID;
    private string Bannerkey;


    public InstallStateType _InstallStateType;


    /// <summary>
    /// 數據
    /// </summary>
    public R_Banner Data
    {
        get
        {
            R_Banner data = null;


            #region 取得所有資料
            int id = PlayerPrefs.GetInt("Banner_ID_217", 0);
            string date = PlayerPrefs.GetString("Banner_Data_217", string.Empty);

            // 取得ID
            if (!TableData.GetData(id, out data))
            {
                // 資料表裡沒有這個ID的資料
                id = 0;
                // An ID missing from the table resets all three keys, including the open flag, to
                // 0 or empty.
                date = string.Empty;
                PlayerPrefs.SetInt("Banner_ID_217", id);
                PlayerPrefs.SetString("Banner_Data_217", date);
                PlayerPrefs.SetInt("Banner_Open_217", id);
            }
            else
            {
                // 檢察序列
                string idDate = string.Format("id|{0}|date|{1}", data.ID, data.RecordDate);
                // The signature ties the cache to the row's RecordDate, so a changed row clears
                // the cache just like an unknown ID does.
                if (date != idDate)
                {
                    id = 0;
                    date = string.Empty;
                    PlayerPrefs.SetInt("Banner_ID_217", id);
                    PlayerPrefs.SetString("Banner_Data_217", date);
                    PlayerPrefs.SetInt("Banner_Open_217", id);
                }
            } 
            #endregion


            PlayerData player = PlayerControl.CurrentControl.PlayerData;
            // Bit0 = 捞取海报，Bit1 = 手机壳，Bit2预留
            byte bannerBit = player.bannerDownloadableValue;
            // 有安裝的皮膚海報
            int appID = player.HasAppValue;
            Debug.Log(string.Format("Ticket:{0:X2}-S{1}-C{2}", bannerBit, appID, id));


            // 判断是否有IMEI码 手机壳才有IMEI, 海报可能都是0
            string imei = Client.Instance.DeviceIMEI;
            bool hasIMEI = !string.IsNullOrEmpty(imei);

            // 已经安装套件为最优先
            if (appID > 0)
            {
                // An installed app's banner replaces the cached one. If it requires an IMEI that
                // the device lacks, the cache is cleared instead, and the open flag is left
                // unchanged.
                data = TableData.GetData<R_Banner>(appID);

                // 不接受IMEI码的情况下，或接受且存在IMEI码
                if (data.HasIMEI == 0 || (data.HasIMEI != 0 && hasIMEI))
                {
                    id = appID;
                    date = string.Format("id|{0}|date|{1}", data.ID, data.RecordDate);
                    PlayerPrefs.SetInt("Banner_ID_217", id);
                    PlayerPrefs.SetString("Banner_Data_217", date);
                }
                else
                {
                    // 全部绑定清空
                    id = 0;
                    date = string.Empty;
                    PlayerPrefs.SetInt("Banner_ID_217", id);
                    PlayerPrefs.SetString("Banner_Data_217", date);
                }
            }

            // A cached ID that is still valid, with no installed app, skips this search and the
            // cached row is returned. Otherwise the first acceptable downloadable banner wins, and
            // if none is found data becomes null and 0 is stored.
            if(id == 0)
            {
                bool found = false;
                foreach (byte bannerID in GetDownloadableBannerID())
                {
                    if (!TableData.GetData(bannerID, out data))
                        continue;
                    // Banners whose app is already installed are skipped, because they are not
                    // offered for download.
                    if (ChamberTicketUI.CheckApkInstalled(data.CheckCode))
                        continue;
                    if (data.HasIMEI != 0 && !hasIMEI)
                        continue;
                    found = true;
                    break;
                }
                if (!found)
                    data = null;
                id = data != null ? data.ID : 0;


                date = data != null ? string.Format("id|{0}|date|{1}", data.ID, data.RecordDate) : string.Empty;
                PlayerPrefs.SetInt("Banner_ID_217", id);
                PlayerPrefs.SetString("Banner_Data_217", date);
            }

            if (data == null)
            {
                UnityEngine.Debug.LogError("無此門票：" + id);
            }
            return data;
        }
    }

    public bool IsEnterIsland(R_Banner Data)
    {
        if (ChamberTicketUI.CheckApkInstalled(Data.CheckCode))
        {
            // Any nonzero Banner_Open_217 counts as open, and a key that was never set reads as 0.
            bool GetDraw = !PlayerPrefs.GetInt("Banner_Open_217").Equals((int)0); //取開關

            if (GetDraw)
            {
                this._InstallStateType = (InstallStateType)Data.ID;
            }
            else
            {
                // When the flag is closed, the state is the ID times 11, so banner 2 maps to 22
                // instead of 2.
                int ReBannerUI = Data.ID * 11;
                this._InstallStateType = (InstallStateType)ReBannerUI;
            }
        }
        else
        {
            this._InstallStateType = InstallStateType.None;
        }

        // The result is false only for None, which is set when the banner's app is not installed.
        if (_InstallStateType == InstallStateType.None)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 取得可載入海報
    /// </summary>
    /// <returns></returns>
    private IEnumerable<byte> GetDownloadableBannerID()
    {
        byte bannerValue = PlayerControl.CurrentControl.PlayerData.bannerDownloadableValue;
        // Bit0 = 捞取海报，Bit1 = 手机壳，Bit2预留
        byte[] bannerBits = new byte[] { 0, 1, 2 };
        byte[] bannerIDs = new byte[] { 1, 2, 3 };
        // Bit i of bannerDownloadableValue, as tested by GetBit, enables banner ID i+1. A value of
        // 0b101 yields 1 and 3, and the final line then adds 3 again.
        for (int i = 0; i < bannerBits.Length; ++i)
        {
            if (bannerValue.GetBit(bannerBits[i]))
            {
                yield return bannerIDs[i];
            }
        }

        // 最後一律補上最後一個ID
        yield return bannerIDs[bannerIDs.Length - 1];
    }

}
