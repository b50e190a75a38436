using UnityEngine;

/// <summary>
///   遊戲結束通知
/// </summary>
public class UI_005 : UIControl
{
	protected override void Create ()
	{
		
	}
}
