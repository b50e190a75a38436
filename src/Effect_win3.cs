/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_win3 : UIControl {
	protected override void Create()
	{
	
	}
}
