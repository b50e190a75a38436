/*
 * Collects a player's name, gender, age, phone number and area on the G01 form and exposes them as
 * raw text and as byte IDs. Gender and area are picked from the G02 and G03 pop-up lists: a pick
 * copies the clicked button's Label text into the form label, which the ID getters then map. G04
 * is the success view, G05 is shown at start until its S00 is clicked, and G06 is a skip prompt
 * opened by B03. B01 and B02 raise OnReviewTerms and OnInputCompleted, and G06's B02 raises
 * OnSkipInput.
 */
using UnityEngine;

public class InputPersonalDataViewPage : ViewPageBase {
	#region Control UI
	/// <summary>
	/// Indexes 0 to 5 hold G01 to G06. SetInputPage never touches index 4, so only the S00 click
	/// hides G05.
	/// </summary>
	private GameObject[] _inputShowPages = new GameObject[6];
	private GameObject[] _buttons = new GameObject[3];
	private UIInput _playerName;
	private GameObject _playerGenderButton;
	private UILabel _playerGender;
	private UIInput _playerAge;
	private UIInput _playerPhoneNumber;
	private GameObject _playerAreaButton;
	private UILabel _playerArea;

	private GameObject _SelectGenderObject;
	private GameObject _SelectAreaObject;

	/// <summary>
	/// The order is significant: PlayerAreaID returns an entry's position plus one, so reordering
	/// or inserting entries changes the IDs sent out.
	/// </summary>
	private string[] _aera = new string[22] { "基隆市", "臺北市", "新北市", "桃園市", "新竹市", "新竹縣", "苗栗縣", "臺中市",
											"彰化縣", "南投縣", "雲林縣", "嘉義市", "嘉義縣", "臺南市", "高雄市", "屏東縣",
											"臺東縣", "花蓮縣", "宜蘭縣", "澎湖縣", "金門縣", "連江縣" };
	#endregion
	
	public System.Action OnReviewTerms;
	public System.Action OnInputCompleted;
	public System.Action OnSkipInput;

	public InputPersonalDataViewPage(GameObject view) : base(view) {
		_inputShowPages[0] = transform.Find("G01").gameObject;
		_inputShowPages[1] = transform.Find("G02").gameObject;
		_inputShowPages[2] = transform.Find("G03").gameObject;
		_inputShowPages[3] = transform.Find("G04").gameObject;
		_inputShowPages[4] = transform.Find("G05").gameObject;
		_inputShowPages[5] = transform.Find("G06").gameObject;

		_inputShowPages[4].SetActive(true);
		UIEventListener.Get(_inputShowPages[4].transform.Find("S00").gameObject).onClick = delegate { _inputShowPages[4].SetActive(false); };

		_inputShowPages[5].SetActive(false);
		UIEventListener.Get(_inputShowPages[5].transform.Find("B01").gameObject).onClick = delegate { _inputShowPages[5].SetActive(false); };
		UIEventListener.Get(_inputShowPages[5].transform.Find("B02").gameObject).onClick = delegate { _inputShowPages[5].SetActive(false); if (OnSkipInput != null) OnSkipInput(); };

		_playerName = transform.Find("G01/G01/L02").GetComponent<UIInput>();
		_playerName.characterLimit = 16;
		_playerName.activeTextColor = Color.black;
		_playerName.caretColor = Color.black;

		_playerGenderButton = transform.Find("G01/G02/Button").gameObject;
		UIEventListener.Get(_playerGenderButton).onClick = OnShowSelectGender;
		_playerGender = transform.Find("G01/G02/Button/Label").GetComponent<UILabel>();

		_playerAge = transform.Find("G01/G03/L02").GetComponent<UIInput>();
		// Allows up to three integer characters. PlayerAgeValue still has to handle values above
		// 255, so "999" reads as 0.
		_playerAge.characterLimit = 3;
		_playerAge.inputType = UIInput.InputType.AutoCorrect;
		_playerAge.validation = UIInput.Validation.Integer;
		_playerAge.keyboardType = UIInput.KeyboardType.NumberPad;
		_playerAge.activeTextColor = Color.black;
		_playerAge.caretColor = Color.black;

		_playerPhoneNumber = transform.Find("G01/G04/L02").GetComponent<UIInput>();
		_playerPhoneNumber.characterLimit = 16;
		_playerPhoneNumber.inputType = UIInput.InputType.AutoCorrect;
		_playerPhoneNumber.validation = UIInput.Validation.Integer;
		_playerPhoneNumber.keyboardType = UIInput.KeyboardType.PhonePad;
		_playerPhoneNumber.activeTextColor = Color.black;
		_playerPhoneNumber.caretColor = Color.black;

		_SelectGenderObject = _inputShowPages[1];
		UIEventListener.Get(transform.Find("G02/Button_man").gameObject).onClick = OnSelectedGender;
		UIEventListener.Get(transform.Find("G02/Button_woman").gameObject).onClick = OnSelectedGender;

		_SelectAreaObject = _inputShowPages[2];
		// Passing true includes inactive children, so every UIButton under Button gets the area
		// handler even while the list is hidden.
		UIButton[] bts = _SelectAreaObject.transform.Find("Button").GetComponentsInChildren<UIButton>(true);
		foreach (UIButton bt in bts) {
			if (bt) UIEventListener.Get(bt.gameObject).onClick = OnSelectedArea;
		}

		_playerAreaButton = transform.Find("G01/G05/Button").gameObject;
		UIEventListener.Get(_playerAreaButton).onClick = OnShowSelectArea;
		_playerArea = transform.Find("G01/G05/Button/Label").GetComponent<UILabel>();

		_buttons[0] = transform.Find("B01").gameObject;
		_buttons[1] = transform.Find("B02").gameObject;
		_buttons[2] = transform.Find("B03").gameObject;
		// The skip button starts hidden, and no member of this class activates it again.
		_buttons[2].SetActive(false); 

		UIEventListener.Get(_buttons[0]).onClick = (go) => { if (OnReviewTerms != null) OnReviewTerms(); };
		UIEventListener.Get(_buttons[1]).onClick = (go) => { if (OnInputCompleted != null) OnInputCompleted(); };
		UIEventListener.Get(_buttons[2]).onClick = delegate { _inputShowPages[5].SetActive(true); };
	}

	/// <summary>
	/// Only these two values change anything. Both close the pop-ups and G06, then show either the
	/// form (G01) or the success view (G04), leaving G05 as it is. Any other value does nothing.
	/// </summary>
	public void SetInputPage(UI_001.ActivePageEnum aEnum) {
		switch (aEnum) {
			case UI_001.ActivePageEnum.InputPersonalData:
				_inputShowPages[0].SetActive(true);
				_inputShowPages[1].SetActive(false);
				_inputShowPages[2].SetActive(false);
				_inputShowPages[3].SetActive(false);
				_inputShowPages[5].SetActive(false);
				break;
			case UI_001.ActivePageEnum.CreateRoleSuccess:
				_inputShowPages[0].SetActive(false);
				_inputShowPages[1].SetActive(false);
				_inputShowPages[2].SetActive(false);
				_inputShowPages[3].SetActive(true);
				_inputShowPages[5].SetActive(false);
				break;
		}
	}

	private void OnShowSelectGender(GameObject go) {
		_SelectGenderObject.SetActive(true);
	}
	/// <summary>
	/// go is the clicked Button_man or Button_woman. The pop-up is hidden before the Label lookup,
	/// so if the Label is missing the empty catch leaves the list closed and the previous gender
	/// text unchanged.
	/// </summary>
	private void OnSelectedGender(GameObject go) {
		try {
			_SelectGenderObject.SetActive(false);
			UILabel _selectGender = go.transform.Find("Label").GetComponent<UILabel>();
			_playerGender.text = _selectGender.text;
			_playerGender.color = Color.black;
		} catch { }
	}

	private void OnShowSelectArea(GameObject go) {
		_SelectAreaObject.SetActive(true);
	}
	/// <summary>
	/// Follows the same flow as gender: the list closes first, then the clicked button's Label text
	/// becomes the area text that PlayerAreaID maps.
	/// </summary>
	private void OnSelectedArea(GameObject go) {
		try {
			_SelectAreaObject.SetActive(false);
			UILabel _selectArea = go.transform.Find("Label").GetComponent<UILabel>();
			_playerArea.text = _selectArea.text;
			_playerArea.color = Color.black;
		} catch { }
	}

	public string PlayerName { get { return _playerName.value; } }
	public string PlayerGender { get { return _playerGender.text; } }
	/// <summary>
	/// "男" gives 0 and "女" gives 1; empty or any other text gives 2.
	/// </summary>
	public byte PlayerGenderID { get {
			if (string.IsNullOrEmpty(_playerGender.text)) {
				return 2;
			}
			if (_playerGender.text == "男") {
				return 0;
			}
			if (_playerGender.text == "女") {
				return 1;
			}
			return 2;
		}
	}
	public string PlayerAge { get { return _playerAge.value; } }
	/// <summary>
	/// Returns 0 for anything Convert.ToByte rejects: "25" gives 25, "300" overflows to 0, and
	/// empty text gives 0, which a typed "0" also gives.
	/// </summary>
	public byte PlayerAgeValue {
		get {
			byte result = 0;
			try { result = System.Convert.ToByte(_playerAge.value); }
			catch { }
			return result;
		}
	}
	public string PlayerPhoneNumber { get { return _playerPhoneNumber.value; } }
	public string PlayerArea { get { return _playerArea.text; } }
	/// <summary>
	/// IDs are one-based positions in _aera, so its first entry gives 1 and the 22nd gives 22.
	/// Empty text gives 0. Text not in the list has IndexOf -1, which the increment also turns into
	/// 0.
	/// </summary>
	public byte PlayerAreaID { 
		get {
			if (string.IsNullOrEmpty(_playerArea.text)) return 0;
			int index = System.Array.IndexOf(_aera, _playerArea.text);
			index++;
			return (byte)index;
		}
	}
}
