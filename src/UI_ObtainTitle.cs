using UnityEngine;

// =========================
// 獲得稱號提示 UI
// =========================
public class UI_ObtainTitle : UIControl
{
	private UISprite _titleIcon;	//title圖
	private UILabel _titleName;		//title名
	private UILabel _description;	//描述

	
	private GameObject _button;	//按下確認按鈕

	private ObtainTitle _obtainTitle;

	// prefab 建立
	protected override void Create()
	{
		var _refStation = GetComponent<PrefabControl>();
		var _parent = _refStation.CloneObject.transform;

		GetObject(_parent, "title_icon", out _titleIcon);
		GetObject(_parent, "title_icon/title", out _titleName);

		GetObject(_parent, "L02", out _description);

		GetObject(_parent, "Button", out _button);
		UIEventListener.Get(_button).onClick				= delegate(GameObject o) {
			_obtainTitle.ClosePrompt();
		};

		// Must be set before UpdateView, which reads the title data from it.
		_obtainTitle = CommonObject<ObtainTitle>.Object;

		UpdateView();
	}

	// A prompt queued behind this one shows the screen again before it is unloaded; Create does not run then.
	void OnEnable()
	{
		if (_obtainTitle != null)
			UpdateView();
	}

	private void UpdateView()
	{

		// Data is set by ObtainTitle.ShowPrompt before the UI is shown, so it is not null here.
		_titleIcon.spriteName = _obtainTitle.Data.PicName;
		_titleName.text	= _obtainTitle.Data.TitleName;
		_description.text = _obtainTitle.Data.Content;
	}
}
