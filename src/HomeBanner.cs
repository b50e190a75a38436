/*
 * Shows a home-screen banner taken from the R_DarenBanner table, and opens that banner's Url when
 * the banner is tapped. The banner appears unless AppSettings disables it, or unless both the
 * stored update number and the stored day match the current ones. Closing the banner stores both
 * values, so it stays hidden until the server date or ShortUpdateNumber changes.
 * CheckGuideOrOpenBanner is a coroutine that holds off OpenBanner while a visible MaskUI exists.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class HomeBanner : ViewPageBase
{
    private const string ARCHIVE_VERSION_KEY = "DAREN_BANNER_VERSION";
    private const string ARCHIVE_OPEN_DAY_KEY = "DAREN_BANNER_OPEN_DATE";

    private GameObject _GoBanner;
    private UISprite _bannerSprite;
    private GameObject _GoCloseBanner;
    private R_DarenBanner _darenBannerData;

	public HomeBanner (GameObject view) : base (view)
	{
		UIControl.GetObject (transform, "BANNER", out _GoBanner);
		UIControl.GetObject<UISprite> (transform, "BANNER/S02", out _bannerSprite);
		UIControl.GetObject (transform, "BANNER/Btn_Cancel", out _GoCloseBanner);

        // Saves the record before hiding, so later OpenBanner calls the same day and on the same
        // update stay hidden.
        UIEventListener.Get(_GoCloseBanner).onClick = (go) =>
        {
            SaveBannerRecord();
            _GoBanner.SetActive( false );
        };

        UIEventListener.Get(_bannerSprite.gameObject).onClick = (go) =>
        {
            // Ignores taps when no banner row was found or the row has no Url.
            if (_darenBannerData == null || string.IsNullOrEmpty(_darenBannerData.Url))
                return;

            Application.OpenURL(_darenBannerData.Url);
        };
    }

    private bool IsOpenBanner()
    {
        //1. check isEnable at AppSettings.

        if (AppSettings.DAREN_BANNER_DISABLED)
            return false;

        //2. Compare archiveVersion
        int archiveVerion = PlayerPrefs.GetInt(ARCHIVE_VERSION_KEY, 0);
        int archiveOpenDate = PlayerPrefs.GetInt(ARCHIVE_OPEN_DAY_KEY, 0);

        //3. Compare open date by day.
        DateTime now = PlayerControl.CurrentControl.ServerTime;
        // Packs the server date into one integer as year*10000 + month*100 + day, so two days can
        // be compared by equality alone.
        int nowDate = now.Year * 10000 + now.Month * 100 + now.Day;

        // local saved version & shortnumber compare. 
        return (archiveVerion != AppSettings.ShortUpdateNumber) || (archiveOpenDate != nowDate);
    }

	public void OpenBanner()
	{
		if (IsOpenBanner())
		{
            // Picks the first table row with Platform 1 and a non-empty SpriteName; if none
            // matches, the banner is hidden even when it is due.
            byte bannerPlatform = 1;
            List<R_DarenBanner> banners = TableData.GetList<R_DarenBanner>( );
            _darenBannerData = banners.Find( it => ( it.Platform == bannerPlatform ) && !string.IsNullOrEmpty( it.SpriteName ) );

            if( _darenBannerData == null ) _GoBanner.SetActive( false );
            else
            {
                _GoBanner.SetActive( true );
                UISprite_Extra.LoadSprite( _bannerSprite, _darenBannerData.SpriteName );
            }
		}
		else
		{
			_GoBanner.SetActive(false);
		}
	}

    private void SaveBannerRecord()
    {
        DateTime now = PlayerControl.CurrentControl.ServerTime;
        int archiveVersion = AppSettings.ShortUpdateNumber;
        int archiveOpenDate = now.Year * 10000 + now.Month * 100 + now.Day;

        PlayerPrefs.SetInt(HomeBanner.ARCHIVE_VERSION_KEY, archiveVersion);
        PlayerPrefs.SetInt(HomeBanner.ARCHIVE_OPEN_DAY_KEY, archiveOpenDate);
    }

    public IEnumerator CheckGuideOrOpenBanner()
    {
        // Checks again once per frame until no MaskUI exists or it is no longer visible.
        while (UIStation.Exist<MaskUI>() && UIStation.Class<MaskUI>().Visible)
            yield return null;

        OpenBanner();
    }
}
