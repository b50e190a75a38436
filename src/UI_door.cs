/*
 * Shows a three-door answer page. SetActivePage first stops any running answer timer and countdown
 * effect, then sets which roots, sub-panels, buttons and effects are visible for the chosen state;
 * only SelectDoor starts the answer timer and countdown effect. A door press goes through
 * DoAnswer, which highlights that door, greys and disables the rest and reports 1, 2 or 3 through
 * OnSubmitAnswer. If the timer runs out first, DoUnanswer reports 0. Update forwards every frame
 * to the connection-state view on G00.
 */
using System;
using System.Collections;
using UnityEngine;
using FenvoTec;

public class UI_door : UIControl
{
	/// <summary>
	/// G00 holds the challenger count and connection state, G01 the three door buttons, and G02 two
	/// alternative sub-panels kept in _GoRoot02.
	/// </summary>
	GameObject[] _GoRoots = new GameObject[3];
    UILabel _challengersLabel;
	GameObject _challengersSprite;
	
	GameObject[] _selectButtons = new GameObject[3];
	
	GameObject _GoPlayer;
    PlayerHeadViewPage _objPlayerHead;

    ConnectStateViewPage _objConnectState;

    public GameObject SelectAnswerEffect;
    /// <summary>
    /// Receives 1 to 3 for doors A to C, or 0 when time ran out with no press.
    /// </summary>
    public Action<byte> OnSubmitAnswer;

    IEnumerator _coPlayCountEffect;

    uint _challengers;
    IEnumerator _coPlayTimer;
    /// <summary>
    /// True from the start of SelectDoor until a door is pressed; PlayTimer reports a timeout only
    /// while it is still true.
    /// </summary>
    bool _isUnanswer;

    GameObject[] _GoRoot02 = new GameObject[2];
    /// <summary>
    /// Index 0 is the countdown effect and index 1 the effect that replaces it when the first
    /// finishes. These public arrays may hold null, so PlayEffect checks each entry before use.
    /// </summary>
    public GameObject[] CountEffect = new GameObject[2];
    public GameObject[] Effect_door = new GameObject[3];
    
	public enum ActivePageEnum {
		Hide,
		WaitSelectDoor,
		PromptSelectDoor,
		SelectDoor
	}

    public enum EffectEnum
    {
        Count,
        SelectAnswer,
        SelectDoorA,
        SelectDoorB,
        SelectDoorC,
        Win,
        Lose,
    }

	protected override void Create()
	{
		PrefabControl pc = transform.GetComponent<PrefabControl>();
		
		Transform root = pc.CloneObject.transform;

        _GoRoots[0] = root.Find("G00").gameObject;
        _GoRoots[1] = root.Find("G01").gameObject;
        _GoRoots[2] = root.Find("G02").gameObject;
		
        GetObject<UILabel>(_GoRoots[0], "L01", out _challengersLabel);
        GetObject(_GoRoots[0], "word_10", out _challengersSprite);
		
        GetObject(_GoRoots[2], "G01", out _GoRoot02[0]);
        GetObject(_GoRoots[2], "G02", out _GoRoot02[1]);
		
        _selectButtons[0] = _GoRoots[1].transform.Find("Button A").gameObject;
        _selectButtons[1] = _GoRoots[1].transform.Find("Button B").gameObject;
        _selectButtons[2] = _GoRoots[1].transform.Find("Button C").gameObject;
		
        // Answers are taken on press-down (state true), not on release; buttons 0 to 2 send
        // answers 1 to 3.
        UIEventListener.Get(_selectButtons[0]).onPress = delegate(GameObject obj, bool state) {
            if (state) DoAnswer(0, 1);
		};
        UIEventListener.Get(_selectButtons[1]).onPress = delegate(GameObject obj, bool state) {
            if (state) DoAnswer(0, 2);
		};
        UIEventListener.Get(_selectButtons[2]).onPress = delegate(GameObject obj, bool state) {
            if (state) DoAnswer(0, 3);
		};
		
        _GoPlayer = root.Find("Player").gameObject;
        _objPlayerHead = new PlayerHeadViewPage(_GoPlayer);
		_objPlayerHead.ShowName = string.Empty;

        _objConnectState = new ConnectStateViewPage(_GoRoots[0]);
	}

    private void Update()
    {
        _objConnectState.Update();
    }

	public void SetActivePage(ActivePageEnum aEnum)
	{
        // Stops the previous state's coroutines so a stale timer cannot report a timeout into the
        // new state; _coPlayTimer itself keeps its value.
        if (_coPlayTimer != null) StopCoroutine(_coPlayTimer);
        if (_coPlayCountEffect != null) StopCoroutine(_coPlayCountEffect);

		switch (aEnum)
		{
			case ActivePageEnum.Hide:
                this._GoRoots[0].SetActive(false);
                this._GoRoots[1].SetActive(false);
                this._GoRoots[2].SetActive(false);
				_GoPlayer.SetActive(false);

                PlayEffect(EffectEnum.Count, false);
                PlayEffect(EffectEnum.SelectDoorA, false);
                PlayEffect(EffectEnum.SelectDoorB, false);
                PlayEffect(EffectEnum.SelectDoorC, false);
                PlayEffect(EffectEnum.Win, false);
                PlayEffect(EffectEnum.Lose, false);
				break;
			// The Wait and Prompt states differ only in which G02 sub-panel is shown and whether
			// the challenger count is visible.
			case ActivePageEnum.WaitSelectDoor:
                this._GoRoots[0].SetActive(true);
				_challengersSprite.SetActive(false);
				_challengersLabel.gameObject.SetActive(false);
                this._GoRoots[1].SetActive(true);
                this._GoRoots[2].SetActive(true);
                this._GoRoot02[0].SetActive(true);
                this._GoRoot02[1].SetActive(false);
				_GoPlayer.SetActive(true);
				_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
				ShowSelectButtons();

                PlayEffect(EffectEnum.Count, false);
                PlayEffect(EffectEnum.SelectDoorA, false);
                PlayEffect(EffectEnum.SelectDoorB, false);
                PlayEffect(EffectEnum.SelectDoorC, false);
                PlayEffect(EffectEnum.Win, false);
                PlayEffect(EffectEnum.Lose, false);
				break;
			case ActivePageEnum.PromptSelectDoor:
                this._GoRoots[0].SetActive(true);
				_challengersSprite.SetActive(true);
				_challengersLabel.gameObject.SetActive(true);
                this._GoRoots[1].SetActive(true);
                this._GoRoots[2].SetActive(true);
                this._GoRoot02[0].SetActive(false);
                this._GoRoot02[1].SetActive(true);
				_GoPlayer.SetActive(true);
				_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
				ShowSelectButtons();

                PlayEffect(EffectEnum.Count, false);
                PlayEffect(EffectEnum.SelectDoorA, false);
                PlayEffect(EffectEnum.SelectDoorB, false);
                PlayEffect(EffectEnum.SelectDoorC, false);
                PlayEffect(EffectEnum.Win, false);
                PlayEffect(EffectEnum.Lose, false);
				break;
			// Only this state hides G02, turns on the countdown effect and starts both coroutines;
			// ShowSelectButtons resets every button to enabled, full size and white.
			case ActivePageEnum.SelectDoor:
                this._GoRoots[0].SetActive(true);
				_challengersSprite.SetActive(true);
				_challengersLabel.gameObject.SetActive(true);
                this._GoRoots[1].SetActive(true);
                this._GoRoots[2].SetActive(false);
				_GoPlayer.SetActive(true);
				_objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
				ShowSelectButtons();

                PlayEffect(EffectEnum.Count, true);
                PlayEffect(EffectEnum.SelectAnswer, false);
                PlayEffect(EffectEnum.SelectDoorA, false);
                PlayEffect(EffectEnum.SelectDoorB, false);
                PlayEffect(EffectEnum.SelectDoorC, false);
                PlayEffect(EffectEnum.Win, false);
                PlayEffect(EffectEnum.Lose, false);
				
                _isUnanswer = true;
                _coPlayTimer = PlayTimer();
                StartCoroutine(_coPlayTimer);

                _coPlayCountEffect = PlayeCountEffect();
                StartCoroutine(_coPlayCountEffect);
				break;
		}
	}
	
    private IEnumerator PlayeCountEffect()
    {
        if (CountEffect[0] && CountEffect[1])
        {
            PrefabControl pc = null;
            ParticleSystem ps = null;

            if ((pc = CountEffect[0].GetComponent<PrefabControl>()) != null)
            {
                if ((ps = pc.CloneObject.GetComponent<ParticleSystem>()) != null)
                {
                    // With looping off, the particle system finishes its current cycle so
                    // isPlaying eventually becomes false; the coroutine polls once per frame until
                    // then.
                    ps.loop = false;
                    while (ps.isPlaying) yield return 0;
                }
            }

            CountEffect[0].SetActive(false);
            CountEffect[1].SetActive(true);

            AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerCountdown);

            // ps still holds the first effect's particle system here, so the second effect is
            // awaited only when the first one had one.
            if (ps)
            {
                if ((pc = CountEffect[1].GetComponent<PrefabControl>()) != null)
                {
                    if ((ps = pc.CloneObject.GetComponent<ParticleSystem>()) != null)
                    {
                        ps.loop = false;
                        while (ps.isPlaying) yield return 0;
                    }
                }
            }
        }
    }

	public uint CurrentChallengers {
		get { return _challengers; }
		set {
			_challengers = value;
			_challengersLabel.text = value.ToString();
		}
	}
    /// <summary>
    /// answer 1 to 3 selects _selectButtons[answer - 1]. The press is marked first so PlayTimer
    /// will not report a timeout. The rest runs only while _coPlayTimer is set, which SelectDoor
    /// assigns and DoUnanswer clears.
    /// </summary>
    private void DoAnswer(int index, byte answer)
    {
        _isUnanswer = false;
        if (_coPlayTimer == null) return;

        AudioClipManager.Instance.PlayAudio(eSoundItem.AnswerClick);

        ShowAnswerSelectButton(this._selectButtons[answer - 1]);

        if (OnSubmitAnswer != null) OnSubmitAnswer(answer);
    }
	private void ShowSelectButtons()
	{
		for (int i = 0; i < _selectButtons.Length; i++)
		{
			_selectButtons[i].GetComponent<UIButton>().isEnabled = true;
			_selectButtons[i].transform.localScale = Vector3.one;
			_selectButtons[i].transform.Find("Background").GetComponent<UISprite>().color = Color.white;
			_selectButtons[i].SetActive(true);
		}
	}

    /// <summary>
    /// Disables every button. The pressed one gets its door effect moved onto it and played, and
    /// the others turn grey; null matches no button, so a timeout greys all three.
    /// </summary>
    private void ShowAnswerSelectButton(GameObject go)
    {
        for (int i = 0; i < _selectButtons.Length; i++)
        {
            _selectButtons[i].GetComponent<UIButton>().isEnabled = false;
            if (_selectButtons[i] == go)
            {
                SetCountEffectPosition(go);
                if (i == 0) PlayEffect(EffectEnum.SelectDoorA, true);
                else if (i == 1) PlayEffect(EffectEnum.SelectDoorB, true);
                else if (i == 2) PlayEffect(EffectEnum.SelectDoorC, true);

                if (this.Effect_door[i] != null)
                {
                    this.Effect_door[i].transform.position = go.transform.position;
                }
            }
            else
            {
                _selectButtons[i].transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Moves SelectAnswerEffect onto the chosen button; a null button or a missing effect leaves it
    /// where it is.
    /// </summary>
    private void SetCountEffectPosition(GameObject go)
    {
        if (go == null)
            return;
        if (!SelectAnswerEffect)
            return;

        this.SelectAnswerEffect.transform.position = go.transform.position;
    }

    private IEnumerator PlayTimer()
    {
        // With AnswerTime 10, the deadline is 10 real seconds after the coroutine first runs. Real
        // time is used, so Time.timeScale does not stretch it.
        float maxTimer = AppSettings.AnswerTime;
        float endTime = maxTimer + Time.realtimeSinceStartup;
        float time = 0;
        // The deadline is fixed before this first yield, so waiting a frame does not lengthen it.
        yield return null;
        while (true)
        {
            time = endTime - Time.realtimeSinceStartup;
            if (time <= 0) break;
            yield return null;
        }
        if (_isUnanswer) DoUnanswer();
    }

    private void DoUnanswer()
    {
        // Cleared before reporting 0 so any later DoAnswer call returns before sending a second
        // answer.
        _coPlayTimer = null;
        if (OnSubmitAnswer != null) OnSubmitAnswer(0);
        ShowAnswerSelectButton(null);
    }

    private void PlayEffect(EffectEnum aEnum, bool isPlay)
    {
        switch (aEnum)
        {
            // Count shows or hides only the first countdown effect and always hides the second, so
            // only PlayeCountEffect brings the second one up.
            case EffectEnum.Count:
                if (this.CountEffect[0] != null)
                {
                    this.CountEffect[0].SetActive(isPlay);
                }
                if (this.CountEffect[1] != null)
                {
                    this.CountEffect[1].SetActive(false);
                }
                break;
            case EffectEnum.SelectDoorA:
                if (this.Effect_door[0] != null)
                {
                    this.Effect_door[0].SetActive(isPlay);
                }
                break;
            case EffectEnum.SelectDoorB:
                if (this.Effect_door[1] != null)
                {
                    this.Effect_door[1].SetActive(isPlay);
                }
                break;
            case EffectEnum.SelectDoorC:
                if (this.Effect_door[2] != null)
                {
                    this.Effect_door[2].SetActive(isPlay);
                }
                break;
            // SelectAnswer, Win and Lose have no case and leave every object unchanged.
            default:
                break;
        }
    }
}
