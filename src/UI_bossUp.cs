/*
 * Fills the boss popup shown when a stage is cleared, using the current Stage's data. Create binds
 * the widgets, copies the boss icon, name and coin reward, and takes the optional show text from
 * the R_StageClear row with the stage's ID. The close button calls StageClear.Close, which hides
 * the clear window and releases the OrderedInvoke queue.
 */
using UnityEngine;

public class UI_bossUp : UIControl {

	UISprite _BossIcon;
	UILabel  _BossName;
	UILabel  _ShowText;
    UILabel _coin;
    GameObject _CloseButton;

	Stage _stage;
	StageClear _stageClear;

    protected override void Create()
    {
		_stage = CommonObject<Stage>.Object;
		_stageClear = CommonObject<StageClear>.Object;


		PrefabControl pClone = GetComponent<PrefabControl>();
		Transform trans = pClone.CloneObject.transform;

		UIControl.GetObject(trans, "Button", out _CloseButton);
		UIControl.GetObject(trans, "boss", out _BossIcon);
		UIControl.GetObject(trans, "boss_name", out _BossName);
		UIControl.GetObject(trans, "L00", out _ShowText);
        UIControl.GetObject(trans, "coin/L00", out _coin);

		UIEventListener.Get(_CloseButton).onClick = (GameObject obj) => {
			// 關閉
			_stageClear.Close();
		};

		R_StageClear data;
        // The success flag is ignored; a missing row leaves data null, which is handled below by
        // showing empty text.
        TableData.GetData(_stage.StageData.ID, out data);

		_BossIcon.spriteName = _stage.StageData.BossIcon;
		_BossName.text = _stage.StageData.BossName;
		_ShowText.text = (data == null)? string.Empty : data.ShowText;
        // The coin amount goes through Fight.CoinToFormat instead of a plain ToString.
        _coin.text = Fight.CoinToFormat(_stage.StageData.RewardCoin);
    }

}
