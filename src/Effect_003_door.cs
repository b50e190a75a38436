/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_003_door : UIControl {
	protected override void Create()
	{
	
	}
}
