/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_lose_Slow2 : UIControl {
	protected override void Create()
	{
	
	}
}
