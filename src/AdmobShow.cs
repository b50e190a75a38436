using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobShow
{
    private InterstitialAd interstitial;
    bool hasInterstitial = false;
    
    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    /// <summary>
    /// 非選單GUI，載入影片廣告的申請
    /// </summary>
    public void RequestInterstitial()
    {
        if (interstitial == null)
        {
            #if !UNITY_EDITOR && UNITY_ANDROID
                        
            Screen.orientation = ScreenOrientation.AutoRotation;
            //影片開啟
            interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID"); //android id
            #endif
            if (interstitial == null) return;
            interstitial.AdLoaded += HandleInterstitialLoaded;
            interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
            interstitial.AdOpened += HandleInterstitialOpened;
            interstitial.AdClosing += HandleInterstitialClosing;
            interstitial.AdClosed += HandleInterstitialClosed;
            interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
            interstitial.LoadAd(createAdRequest());
        }
    }

    /// <summary>
    /// 非選單GUI，顯示影片廣告
    /// </summary>
    void ShowInterstitial()
    {

        if (interstitial != null)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
    }

    /// <summary>
    /// 非選單GUI，設定影片廣告為空
    /// </summary>
    void ClearInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.AdLoaded -= HandleInterstitialLoaded;
            interstitial.AdFailedToLoad -= HandleInterstitialFailedToLoad;
            interstitial.AdOpened -= HandleInterstitialOpened;
            interstitial.AdClosing -= HandleInterstitialClosing;
            interstitial.AdClosed -= HandleInterstitialClosed;
            interstitial.AdLeftApplication -= HandleInterstitialLeftApplication;
            interstitial = null;
        }

    }

    /// <summary>
    /// 非選單GUI，如果載入完成就執行顯示影片廣告
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        hasInterstitial = true;

        ShowInterstitial();


    }

    /// <summary>
    /// 非選單GUI，載入失敗
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        ClearInterstitial();
        hasInterstitial = false;

        UIStation.Class<MissionUI>().mUIScript.Mission_failed();

    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        ClearInterstitial();
        hasInterstitial = false;

        PlayerControl.CurrentControl.WorkReward_Coin(); //<---廣告是否觀看完畢
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
    }


}
