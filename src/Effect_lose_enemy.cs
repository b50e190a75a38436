/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_lose_enemy : UIControl {
	protected override void Create()
	{
	
	}
}
