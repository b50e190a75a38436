/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_003 : UIControl {
	protected override void Create()
	{
	
	}
}
