/*
 * An iOS page that gates the continue button on recorded clicks rather than installed-app checks.
 * A slot counts as satisfied when it is empty, when MissionCompleted is nonzero, or when the check
 * code stored under "InstallID0" or "InstallID1" equals the slot's first banner's CheckCode.
 * OnInstallApp opens the banner URL, records the click through ChamberTicketUI and then refreshes
 * the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 廣告頁 Create for Ios
/// </summary>
public class UI_007ios : UIControl 
{
	public enum InstallStateType
	{
		None,
		PastInstall,			// 過去已安裝過
		NeverInstall,			// 從來就沒有安裝過
		Installed,				// 這次安裝
		RecordInstallled,		// 先前已記錄安裝過
	}

	GameObject[] _GoApps = new GameObject[2];

	GameObject _GoButton;
	GameObject _GoButton2;
	GameObject[] _GoButtonLabels = new GameObject[2];

	public Action OnSubmitCompleted;

	List<R_Banner> _allBannerData;
	private static List<R_Banner>[] _bannerLists = new List<R_Banner>[] { new List<R_Banner>() , new List<R_Banner>() };
	private List<R_Banner> _OnlyDetectBannerList = new List<R_Banner>();

	protected override void Create ()
	{
	}

	void Start()
	{
	}

	void OnInstallApp(R_Banner banner)
	{
		if(!string.IsNullOrEmpty(banner.Url))
		{
			UnityEngine.Application.OpenURL(banner.Url);
		}
		// The record is made even when the URL is empty. SetData then re-evaluates the button.
		ChamberTicketUI.RecordADClick(banner.ID, banner.CheckCode);
		SetData();
	}

	public void SetData()
	{
		bool isInstall_A = _bannerLists[0].Count <= 0;
		bool isInstall_B = _bannerLists[1].Count <= 0;
		bool isInstall_C = false;
		
		if(AppSettings.MissionCompleted != 0)
		{
			// 配置了廣告
			isInstall_A = true;
			isInstall_B = true;
		}
		else
		{
			string[] recordArr = new string[]{ UnityEngine.PlayerPrefs.GetString( "InstallID0", string.Empty), UnityEngine.PlayerPrefs.GetString( "InstallID1", string.Empty)};
			
			// For example, if "InstallID0" holds the same check code as slot A's first banner,
			// slot A counts as satisfied.
			isInstall_A = isInstall_A || recordArr[0] == _bannerLists[0][0].CheckCode;
			isInstall_B = isInstall_B || recordArr[1] == _bannerLists[1][0].CheckCode;
		}
		
		// isInstall_C stays false on this page, so only slot A or slot B can enable the button.
		if(isInstall_A || isInstall_B || isInstall_C)
		{
			//檢查有安裝任一個，啟動按鈕
			_GoButtonLabels[0].SetActive(true);
			_GoButtonLabels[1].SetActive(false);
			_GoButton.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			_GoButtonLabels[0].SetActive(false);
			_GoButtonLabels[1].SetActive(true);
			_GoButton.GetComponent<UIButton>().isEnabled = false;
		}
	}
}
