/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_notselect : UIControl {
	protected override void Create()
	{
	
	}
}
