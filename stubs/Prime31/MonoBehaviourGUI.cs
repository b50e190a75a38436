// Stand-in for Prime31's MonoBehaviourGUI, the base of its demo GUI components.
namespace Prime31
{
	public class MonoBehaviourGUI : UnityEngine.MonoBehaviour
	{
	}
}
