/*
 * Empty MonoBehaviour in the Prime31 namespace, with no members or behavior.
 */
using UnityEngine;


namespace Prime31
{
	public class StoreKitEventListener : MonoBehaviour
	{
	}
}
