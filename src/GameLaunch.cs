/*
 * On Awake, hands its GameObject to App.Run, then removes itself after 300 seconds.
 */
using UnityEngine;

public sealed class GameLaunch : MonoBehaviour
{
	void Awake()
	{
		App.Run(gameObject);
		Object.Destroy(this, 300);
	}
}
