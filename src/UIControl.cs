/*
 * Sets up a UI behaviour from the PrefabControl on the same GameObject when it awakes, and offers
 * helpers that look up a child by path. Awake initializes that control and copies the control's
 * layer onto each object gathered from its CloneObject. It then passes those objects to Attach
 * when the subclass implements IUIPrefab, and calls the virtual Create. The instance GetObject
 * helpers expect a parent, while the static ones return null through out when the parent is null
 * or destroyed.
 */
using UnityEngine;

public class UIControl : MonoBehaviour
{
    /// <summary>
    /// 建立物件時對取得的 PrefabObject 進行初始化
    /// </summary>
    protected virtual void Create() { }

    private void Awake()
    {
        PrefabControl pControl = GetComponent<PrefabControl>();
        GameObject[] allObject = null;
        // Without a PrefabControl, Awake does nothing and Create is skipped.
        if (pControl != null)
        {
            pControl.Initialize();
            // Unity's bool conversion is false for a null or destroyed CloneObject; then allObject
            // stays null and Attach is skipped, yet Create still runs.
            if (pControl.CloneObject)
            {
                // Example: a control on layer 8 puts every object gathered from the clone on layer
                // 8.
                int layerData = pControl.gameObject.layer;
                allObject = CommonUnity.GetAllGameObject(pControl.CloneObject);
                for (int i = 0; i < allObject.Length; i++)
                {
                    allObject[i].layer = layerData;
                }
            }

            IUIPrefab uiPrefab = this as IUIPrefab;
            if (uiPrefab != null && allObject != null)
            {
                uiPrefab.Attach(allObject);
            }
            Create();
        }
    }

    /// <summary>
    /// 從 parent 底下的節點路徑取得資料
    /// </summary>
    protected T GetObject<T>(Transform parent, string path) where T : Component
    {
        // Find takes a slash-separated path relative to parent, such as "Panel/Button", and
        // returns null when nothing matches.
        Transform trans = parent.Find(path);
        if (trans)
            return trans.GetComponent<T>();
        else
            return null;
    }

    protected GameObject GetObject(Transform parent, string path)
    {
        Transform trans = parent.Find(path);
        if (trans)
            return trans.gameObject;
        else
            return null;
    }

    public static void GetObject<T>(Transform parent, string path, out T output) where T : Component
    {
        // Checking parent first turns a null or destroyed parent into a null output instead of an
        // exception.
        if (parent)
        {
            Transform trans = parent.Find(path);
            if (trans)
                output = trans.GetComponent<T>();
            else
                output = null;
        }
        else
        {
            output = null;
        }
    }

    public static void GetObject(Transform parent, string path, out GameObject output)
    {
        if (parent)
        {
            Transform trans = parent.Find(path);
            if (trans)
                output = trans.gameObject;
            else
                output = null;
        }
        else
        {
            output = null;
        }
    }

    public static void GetObject<T>(GameObject parent, string path, out T output) where T : Component
    {
        if (parent)
        {
            // The GameObject overloads go through its transform and otherwise match the Transform
            // versions.
            Transform trans = parent.transform.Find(path);
            if (trans)
                output = trans.GetComponent<T>();
            else
                output = null;
        }
        else
        {
            output = null;
        }
    }

    public static void GetObject(GameObject parent, string path, out GameObject output)
    {
        if (parent)
        {
            Transform trans = parent.transform.Find(path);
            if (trans)
                output = trans.gameObject;
            else
                output = null;
        }
        else
        {
            output = null;
        }
    }
}
