/*
 * Derives from UIControl and overrides Create with an empty body.
 */
using UnityEngine;

public class Effect_final_answer2 : UIControl {
	protected override void Create()
	{
	
	}
}
