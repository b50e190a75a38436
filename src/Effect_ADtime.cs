/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_ADtime : UIControl {
	protected override void Create()
	{
	
	}
}
