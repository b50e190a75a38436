using UnityEngine;

/// <summary>
/// 舉旗
/// </summary>
public class UI_004 : UIControl
{
	protected override void Create ()
	{
		
	}
}
