/*
 * A promotion page that gates a continue button. Create filters banners for the current
 * AdvertisePlatform into slot A (Pos 1), slot B (Pos 2) and a detect-only list, and only the first
 * banner of each slot drives its image, click and install check. On first sight of a banner it
 * stores whether the app was already installed and copies the stored states into Login.Instance.
 * SetData enables the button when any slot is satisfied. Update reruns SetData periodically, and
 * it also runs when the app resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_007: UIControl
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
	GameObject[] _GoButtonLabels = new GameObject[2];

	public Action OnSubmitCompleted;
	List<R_Banner> _allBannerData;
	/// <summary>
	/// This static list is shared by all instances, so Create clears it before refilling it.
	/// </summary>
	private static List<R_Banner>[] _bannerLists = new List<R_Banner>[] { new List<R_Banner>() , new List<R_Banner>() };
	private List<R_Banner> _OnlyDetectBannerList = new List<R_Banner>();

	private float _deletaTime = -1;

	protected override void Create ()
	{
		PrefabControl Pc;
		Transform Trans;

		Pc = transform.GetComponent<PrefabControl> ();
		Trans = Pc.CloneObject.transform;

		TableData.GetList(out _allBannerData);
		_bannerLists[0].Clear();
		_bannerLists[1].Clear();
		foreach(R_Banner rb in _allBannerData)
		{
			if( AppSettings.AdvertisePlatform == rb.Platform )
			{
				// A nonzero IsOnlyDetect takes precedence over Pos. Banners with any Pos other
				// than 1 or 2 are dropped.
				if(rb.IsOnlyDetect != 0)
				{
					_OnlyDetectBannerList.Add(rb);
				}
				else if(rb.Pos == 1)
				{
					_bannerLists[0].Add(rb);
				}
				else if(rb.Pos == 2)
				{
					_bannerLists[1].Add(rb);
				}
			}
		}

		// 推廣 A
		GetObject(Trans, "AD/AD_01", out _GoApps[0]);
		// 推廣 B
		GetObject(Trans, "AD/AD_02", out _GoApps[1]);

		// The slot index doubles as the id that OnInstallApp uses in its "InstallID" key.
		UIEventListener.Get(_GoApps[0]).onClick = (go) => {if(_bannerLists[0].Count > 0) {OnInstallApp(0, _bannerLists[0][0].CheckCode, _bannerLists[0][0].Url); }};
		UIEventListener.Get(_GoApps[1]).onClick = (go) => {if(_bannerLists[1].Count > 0) {OnInstallApp(1, _bannerLists[1][0].CheckCode, _bannerLists[1][0].Url); }};

		GetObject(Trans, "B01", out _GoButton);
		GetObject(Trans, "B01/Label", out _GoButtonLabels[0]);
		GetObject(Trans, "B01/Label02", out _GoButtonLabels[1]);

		// Label 0 is active exactly when SetData has enabled the button, so the callback fires
		// only in that state.
		UIEventListener.Get(_GoButton).onClick = (go) => {if(_GoButtonLabels[0].activeSelf && OnSubmitCompleted != null){OnSubmitCompleted();}};

		ImageManager imageManager = CommonObject<ImageManager>.Object;
		// 推廣 A
		if(_bannerLists[0].Count > 0)
			imageManager.GetPic(_GoApps[0].GetComponent<UISprite>(), _bannerLists[0][0].SpriteName);
		// 推廣 B
		if(_bannerLists[1].Count > 0)
			imageManager.GetPic(_GoApps[1].GetComponent<UISprite>(), _bannerLists[1][0].SpriteName);

		// A slot is checked and recorded only when it has at least one banner.
		bool isInstalled_A = _bannerLists[0].Count > 0 && ChamberTicketUI.CheckApkInstalled(_bannerLists[0][0].CheckCode);
		bool isInstalled_B = _bannerLists[1].Count > 0 && ChamberTicketUI.CheckApkInstalled(_bannerLists[1][0].CheckCode);

		// The key is per banner ID. For example, ID 7 gives "AD2CLICK_7".
		string recordKey_A = _bannerLists[0].Count > 0 ? string.Format ("AD2CLICK_{0}",	_bannerLists[0][0].ID) : null;
		int recordState_A = recordKey_A != null ? PlayerPrefs.GetInt(recordKey_A, (int)InstallStateType.None) : (int)InstallStateType.None;

		string recordKey_B = _bannerLists[1].Count > 0 ? string.Format ("AD2CLICK_{0}",	_bannerLists[1][0].ID) : null;
		int recordState_B = recordKey_B != null ? PlayerPrefs.GetInt(recordKey_B, (int)InstallStateType.None) : (int)InstallStateType.None;

		Login.Instance.InstallStateA = recordState_A;
		Login.Instance.InstallStateB = recordState_B;

		// On the first visit the stored state is None, so whether the app was already installed is
		// recorded once. Later visits keep the stored value. Installed is never written to
		// PlayerPrefs here; SetData sets it only on Login.Instance.
		if( recordKey_A != null && Login.Instance.InstallStateA == (int)InstallStateType.None)
		{
			if (isInstalled_A) 
			{
				// 從來就安裝好了
				Login.Instance.InstallStateA = (int)InstallStateType.PastInstall;
				PlayerPrefs.SetInt(recordKey_A, (int)InstallStateType.PastInstall);
			} 
			else 
			{
				// 從來沒有安裝
				Login.Instance.InstallStateA = (int)InstallStateType.NeverInstall;
				PlayerPrefs.SetInt(recordKey_A, (int)InstallStateType.NeverInstall);
			}
		}

		

		if( recordKey_B != null && Login.Instance.InstallStateB == (int)InstallStateType.None)
		{
			if (isInstalled_B) 
			{
				// 從來就安裝好了
				Login.Instance.InstallStateB = (int)InstallStateType.PastInstall;
				PlayerPrefs.SetInt(recordKey_B, (int)InstallStateType.PastInstall);
			} 
			else 
			{
				// 從來沒有安裝
				Login.Instance.InstallStateB = (int)InstallStateType.NeverInstall;
				PlayerPrefs.SetInt(recordKey_B, (int)InstallStateType.NeverInstall);
			}
		}
		

		SetData();
	}

	public static void RecordInstallState()
	{
	}

	void Update()
	{
		// Negative values count up by 1 per frame, which gives a frame delay: -5 waits 5 frames
		// and -10 waits 10. After that, real seconds accumulate until 3 is reached, then SetData
		// runs and the 5-frame delay restarts.
		if( _deletaTime < 0f )
		{
			_deletaTime += 1f;
			if( _deletaTime >= 0f )	_deletaTime = 0;
		}
		else
		{
			_deletaTime += Time.deltaTime;
			if(_deletaTime >= 3f)
			{
				_deletaTime = -5f;
				SetData();
			}
		}
	}

	void OnInstallApp(int id, string appCheckID, string url)
	{
		if(!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
		// Stores the check code under "InstallID0" or "InstallID1". UI_007ios.SetData reads these
		// same keys.
		string recordKey = string.Format("InstallID{0}", id);
		PlayerPrefs.SetString(recordKey, appCheckID);
	}

	public void SetData()
	{
		// An empty slot counts as satisfied.
		bool isInstall_A = _bannerLists[0].Count <= 0;
		bool isInstall_B = _bannerLists[1].Count <= 0;
		bool isInstall_C = false;

		// A nonzero MissionCompleted satisfies both slots whatever is installed.
		if(AppSettings.MissionCompleted != 0)
		{
			// 配置了廣告
			isInstall_A = true;
			isInstall_B = true;
		}
		else
		{
			// 檢查是否已安裝
			bool isInstalled_A = _bannerLists[0].Count > 0 && ChamberTicketUI.CheckApkInstalled(_bannerLists[0][0].CheckCode);
			bool isInstalled_B = _bannerLists[1].Count > 0 && ChamberTicketUI.CheckApkInstalled(_bannerLists[1][0].CheckCode);


			if (isInstalled_A) 
			{
				// Only NeverInstall is upgraded to Installed, so an app that was already installed
				// before the first visit stays PastInstall.
				if( Login.Instance.InstallStateA == (int)InstallStateType.NeverInstall )
				{
					Login.Instance.InstallStateA = (int)InstallStateType.Installed;
				}
			}
			if (isInstalled_B)
			{
				if( Login.Instance.InstallStateB == (int)InstallStateType.NeverInstall )
				{
					Login.Instance.InstallStateB = (int)InstallStateType.Installed;
				}
			}

			isInstall_A = isInstall_A || isInstalled_A;
			isInstall_B = isInstall_B || isInstalled_B;
		}

		if(_OnlyDetectBannerList.Count > 0)
		{
			// Stops at the first detect-only app found installed.
			for(int i = 0; i < _OnlyDetectBannerList.Count; i++)
			{
				isInstall_C = ChamberTicketUI.CheckApkInstalled( _OnlyDetectBannerList[i].CheckCode );
				if(isInstall_C) break;
			}
		}

		// The button is enabled if slot A, slot B or any detect-only app is satisfied.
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

	private void OnApplicationPause(bool pause)
	{
		// On resume SetData runs at once, and the next timed check is pushed back by 10 frames.
		if(!pause)
		{
			_deletaTime = -10f;
			SetData();
		}
	}

}
