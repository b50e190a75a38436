/*
 * Builds a message dialog from a PrefabControl clone with one plain button and two action buttons,
 * and reports which action button was pressed. Awake clones B01 twice and places the copies at x
 * 110 and -110 at B01's height. The Action and ActionLabel setters choose which buttons show. Any
 * click hides the dialog, calls the callback for an action button and then asks DialogDialog to
 * hide it.
 */
using UnityEngine;
using System;


public class MessageDialogUI : MonoBehaviour {
	private int _id = 0;
	private UISprite _baseSprite;
	private UILabel _contentLabel;
	private GameObject _button;
	private UILabel _buttonLabel;
	private MonoBehaviour _owner;
	private Action<int> _action;
	private GameObject[] _actionButtons = new GameObject[2];
	private UILabel[] _actionLabels = new UILabel[2];
	/// <summary>
	/// Slot 0 is B01's own position; slots 1 and 2 are the right and left places for two action
	/// buttons.
	/// </summary>
	Vector3[] _buttonPositions = new Vector3 [3];


	void Awake() {
		PrefabControl obj = transform.GetComponent<PrefabControl>();
		Transform panel = obj.CloneObject.transform;
		panel.localPosition = Vector3.zero;
		panel.localEulerAngles = Vector3.zero;
		panel.localScale = Vector3.one;
		_baseSprite = panel.Find("S01").GetComponent<UISprite>();
		_contentLabel = panel.Find("L01").GetComponent<UILabel>();
		_button = panel.Find("B01").gameObject;
		_buttonLabel = panel.transform.Find("B01/Label").GetComponent<UILabel>();
		_actionButtons[0] = Instantiate(_button) as GameObject;
		_actionButtons[1] = Instantiate(_button) as GameObject;
		_buttonPositions[0] = _button.transform.localPosition;
		_buttonPositions[1] = new Vector3(110.0f, _buttonPositions[0].y, 0.0f);
		_buttonPositions[2] = new Vector3(-110.0f, _buttonPositions[0].y, 0.0f);

		// The copies join B01's parent and take its rotation and scale so they line up with it.
		_actionButtons[0].transform.parent = _button.transform.parent;
		_actionButtons[0].transform.localPosition = _buttonPositions[1];
		_actionButtons[0].transform.localEulerAngles = _button.transform.localEulerAngles;
		_actionButtons[0].transform.localScale = _button.transform.localScale;
		_actionButtons[1].transform.parent = _button.transform.parent;
		_actionButtons[1].transform.localPosition = _buttonPositions[2];
		_actionButtons[1].transform.localEulerAngles = _button.transform.localEulerAngles;
		_actionButtons[1].transform.localScale = _button.transform.localScale;
		_actionLabels[0] = _actionButtons[0].transform.Find("Label").GetComponent<UILabel>();
		_actionLabels[1] = _actionButtons[1].transform.Find("Label").GetComponent<UILabel>();
		UIEventListener.Get(_button).onClick = OnClicked;
		UIEventListener.Get(_actionButtons[0]).onClick = OnClicked;
		UIEventListener.Get(_actionButtons[1]).onClick = OnClicked;
	}

	/// <summary>
	/// The callback runs only when an owner is set. The index is 0 or 1 for an action button, while
	/// B01 gives -1 and no callback. Exceptions are logged so the dialog still gets hidden.
	/// </summary>
	void OnClicked(GameObject go) {
		gameObject.SetActive(false);
		if (_owner != null) {
			try {
				if (_action != null) {
					int index = Array.IndexOf(_actionButtons, go);
					if (index >= 0) {
						_action(index);
					}
				}
			} catch (Exception ex) {
				Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
			}
		}
		DialogDialog.Hide(gameObject);
	}

	public string Title {
		set {
			if (value == null) {
				value = string.Empty;
			}
		}
	}

	public string Content {
		get {
			return _contentLabel.text;
		}
		set {
			if (value == null) {
				value = string.Empty;
			}
			_contentLabel.text = value;
		}
	}

	public int ID {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public MonoBehaviour Owner {
		get {
			return _owner;
		}
		set {
			_owner = value;
		}
	}

	/// <summary>
	/// Null shows only B01. A non-null value leaves button visibility to ActionLabel.
	/// </summary>
	public Action<int> Action {
		set {
			if (value == null) {
				_button.SetActive(true);
				_actionButtons[0].SetActive(false);
				_actionButtons[1].SetActive(false);
			}
			_action = value;
		}
	}

	/// <summary>
	/// One label puts action button 0 at B01's centre spot, and two labels put button 0 at x 110
	/// and button 1 at x -110. Null shows B01 alone, and any other length, such as an empty array,
	/// changes nothing.
	/// </summary>
	public string[] ActionLabel {
		set {
			if (value == null) {
				_button.SetActive(true);
				_actionButtons[0].SetActive(false);
				_actionButtons[1].SetActive(false);
			}
			else if (value.Length == 1) {
				_button.SetActive(false);
				_actionButtons[0].SetActive(true);
				_actionButtons[1].SetActive(false);
				_actionButtons[0].transform.localPosition = _buttonPositions[0];
				_actionLabels[0].text = value[0];
			}
			else if (value.Length == 2) {
				_button.SetActive(false);
				_actionButtons[0].SetActive(true);
				_actionButtons[1].SetActive(true);
				_actionButtons[0].transform.localPosition = _buttonPositions[1];
				_actionButtons[1].transform.localPosition = _buttonPositions[2];
				_actionLabels[0].text = value[0];
				_actionLabels[1].text = value[1];
			}
		}
	}
}
