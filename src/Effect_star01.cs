/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_star01 : UIControl {
	protected override void Create()
	{
	
	}
}
