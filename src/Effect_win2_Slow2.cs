/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_win2_Slow2 : UIControl {
	protected override void Create()
	{
	
	}
}
