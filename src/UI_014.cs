/*
 * Runs a screen that holds a connection-state page, a player-head page, an exercise page and one
 * advertisement slot. Create builds the pages from named child objects, fills the slot's candidate
 * list from the banner table and shows a random banner. Update passes each frame to the
 * connection-state page. OnEnable refreshes the player name each time the screen is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;
using TableEnum;

public class UI_014 : UIControl
{
	private ConnectStateViewPage _objConnectState;
	private PlayerHeadViewPage _objPlayerHead;
	private ExerciseViewPage _objExercise;

	private GameObject _G00;
	private GameObject _G01;
	private GameObject _G02;
	private GameObject _GoPlayer;
	private GameObject _GoAdvertise;

	private UISprite[] _spriteAdvertise = new UISprite[1];


	private List<R_Banner> _allBannerList;

	/// <summary>
	/// Holds one candidate list per slot. Only index 0 is ever filled, and ShowRandomAdvertise
	/// visits only as many slots as _spriteAdvertise has, which is one.
	/// </summary>
	private List<R_Banner>[] _bannerLists = new List<R_Banner>[2]{ new List<R_Banner>() ,new List<R_Banner>()};
	/// <summary>
	/// Remembers which banner each slot is showing so the click handler can open its URL.
	/// </summary>
	private R_Banner[] _currentBannerData = new R_Banner[2];

	protected override void Create()
	{
		PrefabControl pc = GetComponent<PrefabControl>();
		Transform obj = pc.CloneObject.transform;

		GetObject(obj, "G00", out _G00);
		GetObject(obj, "G01", out _G01);
		GetObject(obj, "G02", out _G02);
		GetObject(obj, "Player", out _GoPlayer);
		GetObject(obj, "AD", out _GoAdvertise);
		GetObject<UISprite>(_GoAdvertise, "AD_01", out _spriteAdvertise[0]);
		UIEventListener.Get(_spriteAdvertise[0].gameObject).onClick = delegate(GameObject go)
																			{
																				// Clicks are ignored if no banner has been picked
																				// yet or if the picked banner has no URL.
																				if (_currentBannerData[0] != null && !string.IsNullOrEmpty(_currentBannerData[0].Url))
																				{
																					Application.OpenURL(_currentBannerData[0].Url);
																				}
																			};
		
		_objConnectState = new ConnectStateViewPage(_G00);
		_objPlayerHead = new PlayerHeadViewPage(_GoPlayer);
		_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
		_objExercise = new ExerciseViewPage(_G01);

		
		TableData.GetList(out _allBannerList);
		foreach (var t in _allBannerList)
		{
			// Only banners for the configured platform at position 5 go into slot 0.
			if (AppSettings.AdvertisePlatform == t.Platform && t.Pos == 5)
				_bannerLists[0].Add(t);
		}

		// A negative platform hides the ad root, which also makes ShowRandomAdvertise return at
		// once.
		if (AppSettings.AdvertisePlatform < 0)
			_GoAdvertise.SetActive(false);
		ShowRandomAdvertise();
	}

	void OnEnable()
	{
		// Stays null until Create has built the page, so an enable before that is skipped.
		if (_objPlayerHead != null)
			_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
	}

	private void ShowRandomAdvertise()
	{

		if (!_GoAdvertise.activeSelf)
			return;
		for (int i = 0; i < _spriteAdvertise.Length; ++i)
		{
			// Empty candidate lists and inactive sprites leave the slot as it was.
			if (_bannerLists[i].Count <= 0)
				continue;
			if (!_spriteAdvertise[i].gameObject.activeSelf)
				continue;
			// Range with int bounds excludes the maximum, so with 3 banners n is 0, 1 or 2.
			var n = UnityEngine.Random.Range(0, _bannerLists[i].Count);
			var data = _bannerLists[i][n];
			CommonObject<ImageManager>.Object.GetPic(_spriteAdvertise[i], data.SpriteName);
			_currentBannerData[i] = data;
		}
	}

	void Update()
	{
		_objConnectState.Update();

	}
}
