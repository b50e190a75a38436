/*
 * Runs the matchmaking versus screen. InitVersus fills in the player's head, shows an unknown
 * opponent and starts two coroutines: a one-second tick loop and SearchTimer. SearchTimer waits
 * until UpdateVersus has been called and a random search time has passed. It then reveals the
 * enemy, counts the doubled entry fee up on a label with coin effects, plays the versus effect and
 * calls the stage's EnterFight. UIVersusHead wraps one head panel (title, name, portrait) for
 * either side, and the string "？？？" marks an unknown portrait.
 */
using UnityEngine;
using System.Collections;
using FenvoTec;

public class UI_VS : UIControl
{
	/// <summary>
	/// Index 0 is the player panel and index 1 the enemy panel; _BoneEffects follows the same order
	/// and gives the world positions where the coin effects spawn.
	/// </summary>
	GameObject[] _GoVersus = new GameObject[2];
	Stage _stage;
	Transform[] _BoneEffects = new Transform[2];
	
	/// <summary>
	/// Set only by UpdateVersus. SearchTimer will not leave its wait loop until this is true, even
	/// after the search time has elapsed.
	/// </summary>
	bool _canUpdateEnemy;
	
	GameObject _GoCancel;
	GameObject _GoSearching;
	UILabel _labEntryFee;
	UISprite _GoldEmptySprite;
	UISprite _GoldFullSprite;
	
	UIVersusHead _objPlayerHead;
	UIVersusHead _objEnemyHead;
	
	protected override void Create()
	{
		_stage = CommonObject<Stage>.Object;
		PrefabControl pc = GetComponent<PrefabControl>();
		
		Transform root = pc.CloneObject.transform;
		
        GetObject(root, "Player", out _GoVersus[0]);
        GetObject(root, "Enemy", out _GoVersus[1]);
		
        GetObject(root, "B00", out _GoCancel);
        GetObject(root, "L01", out _GoSearching);
        GetObject<UILabel>(root, "G01/L02", out _labEntryFee);
        GetObject<UISprite>(root, "G01/icon_005b", out _GoldEmptySprite);
        GetObject<UISprite>(root, "G01/icon_005", out _GoldFullSprite);
        GetObject<Transform>(root, "Player/player", out _BoneEffects[0]);
        GetObject<Transform>(root, "Enemy/player", out _BoneEffects[1]);
		
		_objPlayerHead = new UIVersusHead(_GoVersus[0]);
		_objEnemyHead = new UIVersusHead(_GoVersus[1]);
		
        UIEventListener.Get(_GoCancel).onClick = delegate(GameObject go)
        {
			_stage.HideAllEffects();
			_stage.EnterChallenge();
		};
	}
	
    public bool IsDoneInitVersus { get { return _isDoneInitVersus; } }
	bool _isDoneInitVersus;
	public void InitVersus()
	{
		_isDoneInitVersus = true;
		
		_GoCancel.SetActive(true);
		_GoldEmptySprite.gameObject.SetActive(false);
		_GoldFullSprite.gameObject.SetActive(false);
		
		// Reset here so a new search waits for a fresh UpdateVersus call before revealing the
		// opponent.
		_canUpdateEnemy = false;
		
		SetPlayer();
		SetUnknowEnemy();
		
		// The search lasts between 2 and 5 seconds. SearchTimer reads this value every frame, so a
		// later change on the stage also moves the reveal.
		_stage.SearchSeconds = Random.Range(2f, 5f);
		
		_isCountSeconds = true;
		StartCoroutine(SearchTimer());
		StartCoroutine(CountSecond());
		
		_stage.ShowEffect(Stage.EffectType.SearchVersusTimer);
		_GoSearching.SetActive(true);
		
		_labEntryFee.text = string.Empty;
	}
	
	bool _isCountSeconds;
	IEnumerator CountSecond()
	{
		// Plays a tick at once and then once per second. SearchTimer ends the loop by clearing the
		// flag, which takes effect at the next check after the current one-second wait.
		while (_isCountSeconds)
		{
			AudioClipManager.Instance.PlayAudio(eSoundItem.SE_Count);
			yield return new WaitForSeconds(1f);
		}
	}
	
	public IEnumerator SearchTimer() {
		
		float time = 0;
		// Uses unscaled real time, so a changed Time.timeScale does not alter how long the search
		// waits.
		float startTime = Time.realtimeSinceStartup;
		while (true) {
	        time = Time.realtimeSinceStartup - startTime;
			if (_canUpdateEnemy && time >= _stage.SearchSeconds) break;
			yield return null;
		}
		_isCountSeconds = false;
		
		_stage.HideEffect(Stage.EffectType.SearchVersusTimer);

		_GoCancel.SetActive(false);
		_GoSearching.SetActive(false);

        yield return new WaitForSeconds(0.5f);
		
		_GoldEmptySprite.gameObject.SetActive(true);
		
		SetEnemy();
		yield return new WaitForSeconds(1f);
		
		// The label counts from 0 up to twice the entry fee in steps of a fifth of the fee. For
		// EntryFee 100, maxFee is 200 and stepFee is 20, so 0, 20, ... 200 are shown: 11 values at
		// 0.13 s each.
		ulong maxFee = _stage.StageData.EntryFee * 2;
        ulong stepFee = _stage.StageData.EntryFee / 5;
		// Fees below 5 divide to 0, and a step of 0 would never advance the loop. For EntryFee 3
		// the step becomes 1 and the label shows 0 through 6; for EntryFee 0 only "0" is shown
		// once.
		if (stepFee == 0) stepFee = 1;
		
		_stage.ShowEffect(Stage.EffectType.PlayerCastCoin, _BoneEffects[0].position);
		_stage.ShowEffect(Stage.EffectType.EnemyCastCoin, _BoneEffects[1].position);
		
		_GoldFullSprite.gameObject.SetActive(true);
		
		AudioClipManager.Instance.PlayAudio(eSoundItem.SE_1788);
		
		ulong fee = 0;
		while (fee <= maxFee)
		{
			_labEntryFee.text = fee.ToString();
			yield return new WaitForSeconds(0.13f);
			fee += stepFee;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		_stage.HideEffect(Stage.EffectType.PlayerCastCoin);
		_stage.HideEffect(Stage.EffectType.EnemyCastCoin);
		
		_labEntryFee.text = string.Empty;
		_GoldEmptySprite.gameObject.SetActive(false);
		_GoldFullSprite.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		AudioClipManager.Instance.PlayAudio(eSoundItem.SE_VS);
		_stage.ShowEffect(Stage.EffectType.Versus);
		
		yield return new WaitForSeconds(1.2f);
		
		_stage.HideEffect(Stage.EffectType.Versus);
		
        yield return new WaitForSeconds(1f);

        // EnterFight is a stage delegate; nothing happens here when none is assigned.
        if (_stage.EnterFight != null) _stage.EnterFight();
	}
	
	public void SetEnemy() {
		// An empty or "0" id marks a boss opponent, shown with the stage's boss name and the
		// keeper title icon instead of the opponent's own name and title.
		if (string.IsNullOrEmpty(_stage.EnemyFBID) || _stage.EnemyFBID.Equals("0")) {
			_objEnemyHead.ShowName = _stage.StageData.BossName;
			_objEnemyHead.UpdateHeadSpite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
            _objEnemyHead.ShowKeeperTitle();
		} else {
			_objEnemyHead.ShowName = _stage.EnemyFBName;
			_objEnemyHead.UpdateHeadSpite(_stage.EnemyFBID, _stage.StageData.BossIcon, _stage.EnemyLevelPicID);
            _objEnemyHead.ShowTitle = _stage.EnemyTitleID;
		}
    }

    public void SetUnknowEnemy() {
        _objEnemyHead.ShowTitle = 0;
        _objEnemyHead.ShowName = "？？？";
        // "？？？" is the marker UpdateHeadSpite checks to show the unknown icon and hide the
        // portrait.
        _objEnemyHead.UpdateHeadSpite("？？？", null, 0);
    }

    public void SetPlayer() {
        PlayerData data = PlayerControl.CurrentControl.PlayerData;

        _objPlayerHead.ShowTitle = data.TitleName;
		_objPlayerHead.ShowName = _stage.PlayerName;
		// The player's portrait is keyed by the UserID from FBController, with no boss sprite to
		// fall back on.
		_objPlayerHead.UpdateHeadSpite(FBController.Instance.UserID, null, _stage.PlayerLevelPicID);
	}
	
	public void UpdateVersus() {
		// Lets SearchTimer proceed once the search time has also passed.
		_canUpdateEnemy = true;
	}
}

namespace FenvoTec
{
    public class UIVersusHead : ViewPageBase
    {
        UILabel _showTitle;
        UISprite _showTitleIcon;
        UILabel _showName;
        UISprite _showIcon;
        GameObject _GoUnknowIcon;

        public UIVersusHead(GameObject view)
            : base(view)
        {
            GetObject<UILabel>(this.transform, "title", out _showTitle);
            GetObject<UISprite>(this.transform, "title_icon", out _showTitleIcon);
            GetObject<UILabel>(this.transform, "name", out _showName);
            GetObject<UISprite>(this.transform, "player", out _showIcon);
            GetObject(this.transform, "BOD_enemy01", out _GoUnknowIcon);
        }

        public Vector3 AnswerErrorEffectPos
        {
            get { return this._showIcon.transform.position; }
        }

        public ushort ShowTitle
        {
            set
            {
                // Title text and icon come from the R_TitleName row for the id; an id with no row
                // clears the text and hides the icon.
                R_TitleName titleR = TableData.GetData<R_TitleName>(value);
                if (titleR == null) {
                    this._showTitle.text = string.Empty;
                    this._showTitleIcon.gameObject.SetActive(false);
                } else {
                    this._showTitle.text = titleR.TitleName;
                    this._showTitleIcon.gameObject.SetActive(true);
                    this._showTitleIcon.spriteName = titleR.PicName;
                }
            }
        }

        public void ShowKeeperTitle() {
            this._showTitle.text = string.Empty;
            this._showTitleIcon.gameObject.SetActive(true);
            this._showTitleIcon.spriteName = "CGlogo_1";
        }

        public string ShowName
        {
            set
            {
                if (value == null) value = string.Empty;
                this._showName.text = value;
            }
        }
		
		/// <summary>
		/// Picks the portrait in this order. The "？？？" marker shows the unknown icon. With
		/// levelPicID 0, an empty or "0" fbid shows the boss sprite by name, and any other id loads
		/// that account's picture through ImageManager. A nonzero levelPicID looks up R_HeadIcon
		/// and shows its picture, or the unknown icon when the row is missing.
		/// </summary>
		public void UpdateHeadSpite(string fbid, string bossPicName, ushort levelPicID)
        {
            if (fbid != null && fbid.Equals("？？？"))
            {
                // The unknown icon child is optional, so each use tests it first.
                if (this._GoUnknowIcon) this._GoUnknowIcon.gameObject.SetActive(true);
                this._showIcon.gameObject.SetActive(false);
                return;
            }

            if (levelPicID == 0)
            {
                if (string.IsNullOrEmpty(fbid) || fbid.Equals("0"))
                {
                    if (this._GoUnknowIcon) this._GoUnknowIcon.gameObject.SetActive(false);
                    this._showIcon.gameObject.SetActive(true);
                    this._showIcon.spriteName = bossPicName;
                }
                else
                {
                    if (this._GoUnknowIcon) this._GoUnknowIcon.gameObject.SetActive(false);
                    this._showIcon.gameObject.SetActive(true);
                    CommonObject<ImageManager>.Object.GetFBPic(this._showIcon, fbid);
                }
                return;
            }


            R_HeadIcon res;
            bool exist = TableData.GetData<R_HeadIcon>(levelPicID, out res);

            if (exist)
            {
                if (this._GoUnknowIcon) this._GoUnknowIcon.gameObject.SetActive(false);
                this._showIcon.gameObject.SetActive(true);
                CommonObject<ImageManager>.Object.GetPic(this._showIcon, res.PicName);
            }
            else
            {
                if (this._GoUnknowIcon) this._GoUnknowIcon.gameObject.SetActive(true);
                this._showIcon.gameObject.SetActive(false);
            }
        }
    }
}
