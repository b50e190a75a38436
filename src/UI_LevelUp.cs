/*
 * Fills the level-up prompt from the LevelUp shared object and the R_Level row for the new level.
 * The prompt shows old and new level, the diamond and coin rewards, and at most one bonus line.
 * Its button hands closing back to LevelUp.ClosePrompt. The main menu effects are hidden here and
 * turned back on by that close.
 */
using System.Collections;
using UnityEngine;

// =========================
// 等級提升提示 UI
// =========================
public class UI_LevelUp : UIControl
{
	private UILabel _oldLv;		//舊等級
	private UILabel _newLv;		//新等級

	private UILabel _diamond;	//提升等級送的鑽石
	private UILabel _coin;		//提升等級送的金幣

    private UILabel _skillName;		//提升的技能名稱
	private UILabel _skllAddRate;	//提升的數值

	private GameObject _button;	//按下確認按鈕

	private LevelUp _levelUp;

	// prefab 建立
	protected override void Create()
	{
		var _refStation = GetComponent<PrefabControl>();
		var _parent = _refStation.CloneObject.transform;

		GetObject(_parent, "L_lv", out _oldLv);
		GetObject(_parent, "L_lv2", out _newLv);

		GetObject(_parent, "L02/L00", out _diamond);
		GetObject(_parent, "L03/L00", out _coin);

		GetObject(_parent, "L04", out _skillName);
		GetObject(_parent, "L04/L00", out _skllAddRate);

		GetObject(_parent, "Button", out _button);
		// The delegate reads _levelUp at click time, so assigning it on the next lines is enough.
		UIEventListener.Get(_button).onClick				= delegate(GameObject o) {
			_levelUp.ClosePrompt();
		};

		// UpdateView needs this reference, so it must be set before the call below.
		_levelUp = CommonObject<LevelUp>.Object;

		UpdateView();

        if (UIStation.Exist<MainMenuUI>())
        {
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(false); //隱藏關卡特效
			UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(false); //隱藏關卡特效2
        }
	}

	private void UpdateView()
	{
		R_Level _rLevel = TableData.GetData<R_Level>(_levelUp.NewLv);

		_oldLv.text = _levelUp.OldLv.ToString();
		_newLv.text = _levelUp.NewLv.ToString();

		_diamond.text	= _rLevel.GiveDiamond.ToString();
		_coin.text		= _rLevel.GiveCoin.ToString();

        if (_rLevel.LvUPScore > 0)
        {
			_skillName.text	 = string.Format("{0}：", "增加回合得分");
			// The table value is in thousandths of a whole. For example, 25 gives 25 * 100 / 1000f
			// = 2.5, shown as "+2.5%". Score takes priority over pocket money when both are
			// positive.
			_skllAddRate.text = string.Format("+{0}%", FloatConvert(_rLevel.LvUPScore * 100 / 1000f));
        }
        else if (_rLevel.LvUPPocketMoney > 0)
        {
            _skillName.text = string.Format("{0}：", "獎學金上限");
             _skllAddRate.text = string.Format("+{0}%", FloatConvert(_rLevel.LvUPPocketMoney * 100 / 1000f));
        }
        else
        {
            _skillName.text = string.Empty;
			_skllAddRate.text = string.Empty;
        }

        // Only reaching exactly level 2 triggers the unlock message, shown after a half-second
        // delay.
        if (_levelUp.NewLv == 2)//Lv2 課程輔導解鎖
            StartCoroutine(ShowOpenFunction());        
	}
    
    IEnumerator ShowOpenFunction()
    {
        yield return new WaitForSeconds(0.5f);
        UIStation.Class<MessageUI>().MessageShow("課外輔導功能開啟");
    }

	/// <summary>
	/// Rounds to one decimal, then drops a trailing zero. For example, 2.0 becomes "2.0", then "2"
	/// and "0"; the trimmed part is empty, so "2" is returned, while 2.5 stays "2.5".
	/// </summary>
	private string FloatConvert(float value)
	{
		string _value = value.ToString("0.0");

		string[] _numSec = _value.Split('.');
		if (_numSec.Length > 1)
		{
			_numSec[1] = _numSec[1].TrimEnd('0');
			if (_numSec[1].Length > 0)
			{
				_numSec[0] = string.Format("{0}.{1}", _numSec[0], _numSec[1]);
			}
		}

		return _numSec[0];
	}
}
