using UnityEngine;

/// <summary>
/// 升級提示以及截圖上傳
/// </summary>
public class UI_010 : UIControl
{
	protected override void Create ()
	{
		
	}
}
