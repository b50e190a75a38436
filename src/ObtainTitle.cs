/*
 * Finds the first title the player has just earned and shows it in the obtain-title UI with a
 * sound. The title table is built once, on the first ShowPrompt call. Every close, including the
 * early exit when nothing matches, calls OrderedInvoke's Remove.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObtainTitle
{
	public R_TitleName Data { get; private set; }
	public bool _isCreatedTable = false;
	public List<int> ObtainSigns;

	private ObtainTitleUI _ui;

	public Dictionary<int, R_TitleName> _table = new Dictionary<int, R_TitleName>();
	// 顯示提示
	public void ShowPrompt()
	{
		// 把資料載入
		if (!_isCreatedTable)
		{
			// The flag is set before loading, so a failed GetList is not retried and the table
			// stays empty. Rows with NameFlag 0 or below are skipped. Positive NameFlag values
			// must be unique, because Add throws on a repeated key.
			_isCreatedTable = true;
			List<R_TitleName> _rTitleList;
			if (TableData.GetList<R_TitleName>(out _rTitleList))
            {
				for( int i = 0; i<_rTitleList.Count; i++)
				{
					if(_rTitleList[i].NameFlag > 0)
						_table.Add(_rTitleList[i].NameFlag, _rTitleList [i]);//建立table
				}
			}
		}

		//尋找當前獲得id中第一個有對應資料的
		R_TitleName _rTitleName = null;
		// ObtainSigns order decides which title wins. A miss in TryGetValue sets _rTitleName back
		// to null, so it ends null when no sign matches or when the list is empty.
		for( int j = 0; j < ObtainSigns.Count; j++ )
		{
            if (_table.TryGetValue(ObtainSigns[j], out _rTitleName))
            {
				break;
			}
		}

		// 防呆
		if (_rTitleName == null || _rTitleName.NameFlag == 0)
		{
			ClosePrompt();
			return;
		}

		Data = _rTitleName;

		_ui = UIStation.Class<ObtainTitleUI>();
		_ui.Show();

		AudioClipManager.Instance.PlayAudio(eSoundItem.SE_LvUp);
	}

	// 關閉提示
	public void ClosePrompt()
	{
		if (_ui)
		{
			_ui.Hide();
		}

		CommonObject<OrderedInvoke>.Object.Remove();
	}
}
