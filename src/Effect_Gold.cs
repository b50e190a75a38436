/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_Gold : UIControl {
	protected override void Create()
	{
	
	}
}
