/*
 * Tracks who is waiting for each named resource, and which names have a load in flight. Add
 * registers a requester under a name and skips duplicates. SetRequestFlag, IsRequested and
 * ClearRequestFlag keep a separate list of names being loaded, apart from the requester table.
 * When a load finishes, a Return method hands the asset to each stored requester that implements
 * the matching callback interface and drops those requesters. The name itself is dropped once none
 * are left.
 */
using UnityEngine;
using System.Collections.Generic;

//請求者索引表
public class ResourceRequest
{
    /// <summary>
    /// Maps each resource name to the requesters waiting on it; an entry lasts only while at least
    /// one requester remains.
    /// </summary>
    private Dictionary<string, List<object>> _requesters = new Dictionary<string, List<object>>();
    //請求中清單
    private List<string> _requestedList = new List<string>();

    public ResourceRequest()
    {

    }

    public void Add(string name, object requester)
    {
        if (_requesters.ContainsKey(name))
        {
            List<object> requester_List = new List<object>();
            if (_requesters.TryGetValue(name, out requester_List))
            {
                // A requester already waiting on this name is not stored twice, so it is called
                // back once per load.
                if (!requester_List.Contains(requester))
                    requester_List.Add(requester);
            }
        }
        else
        {
            List<object> requester_List = new List<object>();
            requester_List.Add(requester);
            _requesters.Add(name, requester_List);
        }
    }

    public void Remove(string name)
    {
        _requesters.Remove(name);
    }

    public bool IsRequested(string name)
    {
        return _requestedList.Contains(name);
    }

    public void SetRequestFlag(string name)
    {
        // Names are appended without a duplicate check and Remove drops one occurrence, so two
        // SetRequestFlag calls need two ClearRequestFlag calls before IsRequested turns false.
        _requestedList.Add(name);
    }

    public void ClearRequestFlag(string name)
    {
        _requestedList.Remove(name);
    }

    private List<T> TakeRequesters<T>(string name) where T : class
    {
        // The indexer throws KeyNotFoundException for an unknown name; every Return method checks
        // ContainsKey first.
        List<object> list = _requesters[name];
        List<T> taken = new List<T>();
        foreach (object entry in list)
        {
            // Example: a name held by a weapon-only requester and a character-only one;
            // TakeRequesters<IRequestWeapon> returns just the first and leaves the second waiting.
            if (entry is T)
                taken.Add((T)entry);
        }
        // Null entries are dropped along with the taken ones, since is T is false for null and
        // they would otherwise never leave the list.
        list.RemoveAll(entry => entry == null || entry is T);
        // Removing the emptied name makes later Return calls for it do nothing until Add registers
        // a new requester.
        if (list.Count == 0)
            Remove(name);
        return taken;
    }

    /// <summary>
    /// 動態讀取模組請求回應
    /// </summary>
    public void ReturnCharacter(string name, GameObject prefab)
    {
        // Unknown names are ignored; the answered requesters are removed, so a later load of
        // the same name needs new requesters.
        if (_requesters.ContainsKey(name))
        {
            // Only the stored requesters that implement IRequestCharacter are answered; others
            // under this name keep waiting.
            foreach (IRequestCharacter requester in TakeRequesters<IRequestCharacter>(name))
            {
                if (requester != null)
                    requester.Callback(prefab);
            }
        }
    }

    public void ReturnWeapon(string name, GameObject prefab)
    {
        if (_requesters.ContainsKey(name))
        {
            foreach (IRequestWeapon requester in TakeRequesters<IRequestWeapon>(name))
            {
                if (requester != null)
                    requester.Callback(prefab);
            }
        }
    }

    public void ReturnAnimation(string name, AnimationClip asset)
    {
        if (_requesters.ContainsKey(name))
        {
            foreach (IRequestAnimation requester in TakeRequesters<IRequestAnimation>(name))
            {
                if (requester != null)
                    requester.Callback(name, asset);
            }
        }
    }

    public void ReturnLightParticle(string name, GameObject prefab)
    {
        if (_requesters.ContainsKey(name))
        {
            foreach (IRequestLightParticle requester in TakeRequesters<IRequestLightParticle>(name))
            {
                if (requester != null)
                    requester.Callback(name, prefab);
            }
        }
    }
}
