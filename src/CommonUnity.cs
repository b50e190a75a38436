/*
 * Static helpers for Unity scene hierarchies: they create children aligned with a parent, add
 * components, set layers on whole subtrees, and list or search descendants. Each helper that takes
 * a Component forwards to its GameObject overload. Every entry point returns early on a null
 * argument, giving null, nothing or an empty array. The list and search methods share one
 * traversal that grows a list while walking it, which gives depth-first pre-order without
 * recursion.
 */
using UnityEngine;
using System.Collections.Generic;

/// Not directly from Unity, but easy
public class CommonUnity
{
    /// <summary>
    /// Sets the layer on go, then recurses into each direct child through the Transform enumerator,
    /// so the whole subtree ends up on one layer.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        if (go == null) return;

        go.layer = layer;

        foreach (Transform childT in go.transform)
        {
            SetLayerRecursively(childT.gameObject, layer);
        }
    }

    public static void SetLayerRecursively(Component co, int layer)
    {
        if (co == null) return;

        SetLayerRecursively(co.gameObject, layer);
    }

    /// <summary>
    /// 在父物件底下生成一個子物件，轉向和位置、大小都會和父物件相同
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    public static GameObject AddChildren(GameObject parent, string name)
    {
        if (parent == null) return null;

        // Inside the initializer, parent is assigned before the local values. Parenting keeps the
        // world pose, so resetting the local values afterwards is what makes the child coincide
        // with the parent. Unlike the generic overload, this one does not copy the parent's layer.
        return new GameObject(name)
        {
            transform =
            {
                parent = parent.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one,
            }
        };
    }

    public static GameObject AddChildren(Component parent, string name)
    {
        if (parent == null) return null;

        return AddChildren(parent.gameObject, name);
    }

    /// <summary>
    /// 在父物件底下生成一個子物件(指定類型)，轉向和位置、大小都會和父物件相同
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    public static T AddChildren<T>(GameObject parent) where T : Component
    {
        if (parent == null) return null;

        // The child is named after the component type, so AddChildren<Light>(p) makes a child
        // called "Light". It takes the parent's layer and returns the added component, not the
        // GameObject.
        return new GameObject(typeof(T).Name)
        {
            transform =
            {
                parent = parent.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            },
            layer = parent.layer,
        }
        .AddComponent<T>();
    }

    public static T AddChildren<T>(Component parent) where T : Component
    {
        if (parent == null) return null;

        return AddChildren<T>(parent.gameObject);
    }

    public static T AddComponent<T>(GameObject parent) where T : Component
    {
        if (parent == null) return null;

        return parent.AddComponent<T>();
    }

    public static T AddComponent<T>(Component parent) where T : Component
    {
        if (parent == null) return null;

        return AddComponent<T>(parent.gameObject);
    }

    /// <summary>
    /// 取得property底下的所有gameobject(含property本身)
    /// </summary>
    /// <param name="parent"></param>
    public static GameObject[] GetAllGameObject(GameObject parent)
    {
        if (parent == null) return new GameObject[] { };

        List<GameObject> allGameObject = new List<GameObject>();
        allGameObject.Add(parent);

        // The list grows while it is iterated, and each object's children are inserted right after
        // it so they are visited next. For A with children B and C, where B has child D: [A]
        // becomes [A,B,C], then [A,B,D,C].
        for (int i = 0; i < allGameObject.Count; i++)
        {
            var go = allGameObject[i];
            for (int j = 0; j < go.transform.childCount; j++)
            {
                allGameObject.Insert(i + 1 + j, go.transform.GetChild(j).gameObject);
            }
        }
        return allGameObject.ToArray();
    }

    /// <summary>
    /// 取得property底下的所有gameobject(含property本身)
    /// 但不包含名稱有"(Clone)"者
    /// </summary>
    /// <param name="parent"></param>
    public static GameObject[] GetGameObjectInChildrenWithoutClone(GameObject parent)
    {
        if (parent == null) return new GameObject[] { };

        List<GameObject> allGameObject = new List<GameObject>();
        allGameObject.Add(parent);

        for (int i = 0; i < allGameObject.Count; i++)
        {
            var go = allGameObject[i];
            int insertIndex = i + 1;
            for (int j = 0; j < go.transform.childCount; j++)
            {
                var childGo = go.transform.GetChild(j).gameObject;
                // A child whose name ends in "(Clone)" is never added, so its whole subtree is
                // left out as well. insertIndex advances only when a child is inserted, which
                // keeps the kept siblings contiguous. The parent itself is always kept.
                if (!childGo.name.EndsWith("(Clone)"))
                    allGameObject.Insert(insertIndex++, go.transform.GetChild(j).gameObject);
            }
        }
        return allGameObject.ToArray();
    }

    /// <summary>
    /// 在property底下，找尋名為boneName的子物件，並回傳該物件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="boneName"></param>
    public static GameObject FindInChildrens(GameObject parent, string boneName)
    {
        if (parent == null) return null;

        GameObject bonePiece = null;
        List<GameObject> allGameObject = new List<GameObject>();
        allGameObject.Add(parent);

        for (int i = 0; i < allGameObject.Count; i++)
        {
            var go = allGameObject[i];
            for (int j = 0; j < go.transform.childCount; j++)
            {
                // Only descendants are compared, never parent itself. On a match, break leaves
                // just the inner loop, so that child and its later siblings are not queued, while
                // the outer loop goes on over the list.
                if (go.transform.GetChild(j).name == boneName)
                {
                    bonePiece = go.transform.GetChild(j).gameObject;
                    break;
                }
                allGameObject.Insert(i + 1 + j, go.transform.GetChild(j).gameObject);
            }
        }
        allGameObject.Clear();

        // Null when no compared descendant has boneName.
        return bonePiece;
    }


    /// <summary>
    /// 在property底下，根據bonePath(相對property，從Hierarchy中輸出)找尋子物件
    /// </summary>
    public static GameObject FindChildren(GameObject parent, string bonePath)
    {
        if (parent == null) return null;

        // bonePath is a slash-separated path relative to parent, such as "Hips/Spine".
        Transform findTransform = parent.transform.FindChild(bonePath);
        if (findTransform == null)
        {
            return null;
        }

        return findTransform.gameObject;
    }

    /// <summary>
    /// 在property底下，根據bonePath(相對property，從Hierarchy中輸出)找尋子物件，並指定輸出的component類型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <param name="bonePath"></param>
    /// <returns></returns>
    public static T FindChildren<T>(GameObject parent, string bonePath) where T : Component
    {
        if (parent == null) return null;

        Transform findTransform = parent.transform.FindChild(bonePath);
        if (findTransform == null)
        {
            return null;
        }

        // Null both when the path is missing and when the found object has no T component.
        return findTransform.GetComponent<T>();
    }
}
