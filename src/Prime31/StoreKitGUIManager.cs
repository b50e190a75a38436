/*
 * Declares an empty MonoBehaviourGUI subclass and a two-value TTSQueueMode enum.
 */
using UnityEngine;


namespace Prime31
{
	public class StoreKitGUIManager : MonoBehaviourGUI
	{
	}

	public enum TTSQueueMode
	{
		Flush,
		Add
	}
}
