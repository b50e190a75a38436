using UnityEngine;

/// <summary>
/// This class instantiates a prefab within this game object,
/// both while the game is running and in the editor.
/// </summary>

[ExecuteInEditMode]
public class PrefabControl: MonoBehaviour
{

	/// <summary>
	/// Keeps the clone from being edited in the editor
	/// </summary>
	private const HideFlags OBJECT_HIDE_FLAGS = HideFlags.NotEditable;

	/// <summary>
	/// This is the symbol that we instantiate within the gameobject
	/// </summary>
	[SerializeField]
	private GameObject
		_prefab;

	/// <summary>
	/// When started, we preserve
	/// the prefab so that it can be duplicated later when the prefab is changed.
	/// HideInInspector and SerializedField ensures that 
	/// which prefab we have cloned will survive our game restart.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private
	GameObject
		_cloneObject;

	public GameObject prefab {
		get {
			return _prefab;
		}
		set {
			_prefab = value;
		}
	}

	public GameObject CloneObject
    {
        get
        {
            return _cloneObject;
        }
        set
        {
			_cloneObject = value;
		}
	}

	/// <summary>
	///  Creates, replaces or removes the clone of the prefab.
	/// </summary>
	public void Initialize ()
	{
		//No prefabs found
		if (_prefab == null) {
			//Remove the existing clone
			if (_cloneObject != null) {
				// Unity's overloaded null check treats a destroyed object as null, so later calls
				// see no clone.
				DestroyImmediate (_cloneObject, true);
			}
		} else {
			//A clone of another prefab has been attached to this slot
			if (_cloneObject != null && (
                _cloneObject.name != _prefab.name && 
                _cloneObject.name != _prefab.name + "(Clone)")) {
				// Instantiate names the copy after the prefab plus "(Clone)", so a prefab named
				// "Tree" gives "Tree(Clone)". A clone matching either name is kept, and any other
				// name means the prefab slot changed.
				DestroyImmediate (_cloneObject, true);
				_cloneObject = null;
			}
			//No existing clone found, lets create a new one
			if (_cloneObject == null) {
				_cloneObject = Instantiate (_prefab)as GameObject;
				// The cast yields null if the copy is not a GameObject, so nothing is attached
				// then.
				if (_cloneObject) {
					//Attach the clone as a child
					_cloneObject.transform.parent = transform;
					// These run after parenting, so the prefab's own local values become offsets
					// from this object.
					_cloneObject.transform.localPosition = _prefab.transform.localPosition;
					_cloneObject.transform.localEulerAngles = _prefab.transform.localEulerAngles;
					_cloneObject.transform.localScale = _prefab.transform.localScale;
					//If it is for editor, we don't want it to be edited
					if (Application.isPlaying == false) {
						Transform[] childTransforms = _cloneObject.GetComponentsInChildren<Transform>(true);
						foreach (Transform child in childTransforms) {
							child.gameObject.hideFlags = OBJECT_HIDE_FLAGS;
						}
					}
				}
			} else {
				// Only the root's flags are checked, but when they differ the whole hierarchy,
				// including inactive children, is locked again.
				if (Application.isPlaying == false && _cloneObject.hideFlags != OBJECT_HIDE_FLAGS) {
					Transform[] childTransforms = _cloneObject.GetComponentsInChildren<Transform>(true);
					foreach (Transform child in childTransforms) {
						child.gameObject.hideFlags = OBJECT_HIDE_FLAGS;
					}
				}
			}
		}

	}

}
