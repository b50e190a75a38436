// Stand-in for NGUI's UIRoot: marks the root of a UI tree; its scale stays as the view sets it.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
