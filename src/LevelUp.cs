/*
 * Shows the level-up prompt only when the new level is above the old one, playing a level-up
 * sound. Every close, including the early exit, hides the UI, calls OrderedInvoke's Remove and
 * turns the main menu effects back on.
 */
using UnityEngine;

public class LevelUp
{
	public ushort OldLv;
	public ushort NewLv;

	private LevelUpUI _uiLevelUp;

	// 顯示提示 (玩家等級被升級時)
	public void ShowPrompt()
	{
		// 防呆
		if (NewLv <= OldLv)
		{
			// Closing here keeps OrderedInvoke's Remove running even though nothing was shown.
			ClosePrompt();
			return;
		}

		_uiLevelUp = UIStation.Class<LevelUpUI>();
		_uiLevelUp.Show();

		AudioClipManager.Instance.PlayAudio(eSoundItem.SE_LvUp);
	}

	// 關閉提示
	public void ClosePrompt()
	{
		if (_uiLevelUp)
		{
			_uiLevelUp.Hide();
		}

		CommonObject<OrderedInvoke>.Object.Remove();
        if (UIStation.Exist<MainMenuUI>())
        {
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(true); //顯示關卡特效
			UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(true); //顯示關卡特效2
        }
	}
}
