/*
 * Finds the name label and the player icon; when Login's FBHeadAtlas is set, the icon uses that
 * atlas and its first sprite. ShowName writes to the label, turning null into an empty string.
 */
using UnityEngine;

public class PlayerHeadViewPage : ViewPageBase {
	private UILabel _showName;
	private UISprite _showIcon;

	public PlayerHeadViewPage(GameObject view)
		: base(view)
	{
		_showName = transform.Find("name").GetComponent<UILabel>();
		_showIcon = transform.Find("Player icon").GetComponent<UISprite>();
		
		if (Login.Instance.FBHeadAtlas) {
			_showIcon.atlas = Login.Instance.FBHeadAtlas;
			_showIcon.spriteName = Login.Instance.FBHeadAtlas.spriteList[0].name;
		}
	}

	public string ShowName {
		set {
			if (value == null) value = string.Empty;
			_showName.text = value;
		}
	}
}
