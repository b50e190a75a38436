/*
 * A static shortcut that forwards dialog creation, lookup, showing and hiding to the CommonUI
 * instance held by UIStation.
 */
using UnityEngine;

public static class DialogDialog {
	/// <summary>
	/// 創造不綁定事件的對話窗介面
	/// </summary>
	public static T Create<T>() where T : MonoBehaviour {
		// Each call looks up CommonUI again through UIStation.Class, so nothing is cached here.
		return UIStation.Class<CommonUI>().CreateDialog<T>();
	}

	/// <summary>
	/// 創造綁定事件的對話窗介面
	/// </summary>
	public static T Create<T>(GameObject prefab, MonoBehaviour owner) where T : MonoBehaviour {
		return UIStation.Class<CommonUI>().CreateDialog<T>(prefab, owner);
	}

	/// <summary>
	/// 取得 ID 相同的對話窗
	/// </summary>
	public static T FindDialogByID<T>(int dialogID) where T : MonoBehaviour {
		return UIStation.Class<CommonUI>().FindDialogByID<T>(dialogID);
	}

	/// <summary>
	/// 啟用對話窗介面
	/// </summary>
	public static void Show(GameObject dialog) {
		UIStation.Class<CommonUI>().ShowDialog(dialog);
	}
	/// <summary>
	/// The Component and MonoBehaviour overloads skip a null or destroyed dialog, since Unity's
	/// bool test is false for both. The GameObject overloads pass their argument straight to
	/// CommonUI.
	/// </summary>
	public static void Show(Component dialog) {
		if (dialog) {
			UIStation.Class<CommonUI>().ShowDialog(dialog.gameObject);
		}
	}

	/// <summary>
	/// 隱藏對話窗介面
	/// </summary>
	public static void Hide(GameObject dialog) {
		UIStation.Class<CommonUI>().HideDialog(dialog);
	}
	public static void Hide(MonoBehaviour dialog) {
		if (dialog) {
			UIStation.Class<CommonUI>().HideDialog(dialog.gameObject);
		}
	}

	/// <summary>
	/// 以綁定對象隱藏對話窗
	/// </summary>
	public static void HideByOwner<T>(object owner) where T : MonoBehaviour {
		UIStation.Class<CommonUI>().HideDailogByOwner<T>(owner);
	}
}
