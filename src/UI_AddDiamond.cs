/*
 * Panel behaviour for a diamond shortfall. Awake wires both buttons to AddDiamond.HidePrompt.
 * UpdateView activates the panel and, one frame later, shows how many diamonds the player still
 * lacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_AddDiamond : MonoBehaviour
{
    private AddDiamond _addDiamond;
    private UILabel _diamond;

    private GameObject _GoAdd;
    private GameObject _GoCancel;

    void Awake()
    {
        _addDiamond = CommonObject<AddDiamond>.Object;
        UIControl.GetObject(transform, "L02/L01", out _diamond);
        UIControl.GetObject(transform, "B01", out _GoAdd);
        UIControl.GetObject(transform, "B02", out _GoCancel);
        UIEventListener.Get(_GoAdd).onClick = delegate(GameObject _obj)
        {
            _addDiamond.HidePrompt();
        };
        UIEventListener.Get(_GoCancel).onClick = delegate(GameObject _obj)
        {
            _addDiamond.HidePrompt();
        };
    }

    public void UpdateView()
    {
        gameObject.SetActive(true);
        StartCoroutine(CallForUpdate());
    }

    IEnumerator CallForUpdate()
    {
        // Defers the label update by one frame after activating the panel.
        yield return null;
        // Clamped at zero: needing 50 with 30 held shows 20, and needing 50 with 80 held shows 0.
        var lackDiamond = Math.Max(0, _addDiamond.NeedDiamond - PlayerControl.CurrentControl.PlayerData.Diamond);
        _diamond.text = lackDiamond.ToString();
    }
}
