/*
 * Builds the provoke selection window. The B01 child under G06 becomes a UIContainer template, and
 * one row is added for each R_ProvokeTalk table entry with an ID from 1 to 10, each row placed one
 * grid cell lower than the last. Clicking a row writes its ID into the shared Provoke object,
 * whose setter notifies the result screen, and then closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

public class UI_provoke : UIControl {
    #region Field
    /// <summary>
    /// Inclusive bounds on which table IDs appear as rows.
    /// </summary>
    const ushort PROVOKE_MIN_ID = 1;
    const ushort PROVOKE_MAX_ID = 10;
    GameObject _G06;
    GameObject _GoItem;
    Provoke _provoke;
    UIContainer _uiContainer;
    #endregion

    #region Function

    #region Protected

    protected override void Create()
    {
        _provoke = CommonObject<Provoke>.Object;

        PrefabControl pc = GetComponent<PrefabControl>();
        Transform trans = pc.CloneObject.transform;
        GetObject(trans, "G06", out _G06);
        GetObject(trans, "G06/B01", out _GoItem);
        // The template gets UIProvokeItem so each cloned row can show its text and forward clicks.
        _GoItem.AddComponent<UIProvokeItem>();
        // Slot 0 becomes the click handler that UIProvokeItem.DelegateProcess attaches to each
        // row.
        System.Delegate[] _delegates = new System.Delegate[1];
        _uiContainer = _G06.AddComponent<UIContainer>();
        _uiContainer.AddPrefab("Provoke", _GoItem);
        _uiContainer.Delegates = _delegates;
        _delegates[0] = new UIEventListener.VoidDelegate(OnSelectedProvoke);

        List<R_ProvokeTalk> lstData = TableData.GetList<R_ProvokeTalk>();
        Vector3 pos = _GoItem.transform.localPosition;
        UIGrid grid = _G06.GetComponent<UIGrid>();
        for (int i = 0; i < lstData.Count; i++)
        {
            // Out-of-range entries are skipped without moving pos; for example, an entry with ID
            // 11 adds no row and leaves no gap.
            if (lstData[i].ID < PROVOKE_MIN_ID || lstData[i].ID > PROVOKE_MAX_ID)
            {
                continue;
            }
            _uiContainer.AddItem("Provoke", lstData[i], pos);
            // Rows stack downward; with a cellHeight of 60 they sit at y, y − 60, y − 120 and so
            // on.
            pos.y -= grid.cellHeight;
        }
        _uiContainer.Refresh();
    }
    #endregion
    #region Public
    #endregion
    #region Private
    private void OnSelectedProvoke(GameObject go)
    {
        // The clicked row's container data is read back to find which line was chosen.
        UIContainerItem item = go.GetComponent<UIContainerItem>();
        R_ProvokeTalk provokeData = item.Data as R_ProvokeTalk;
        if (provokeData == null)
        {
            // A row without provoke data clears the choice to 0.
            _provoke.PlayerProvokeID = 0;
        }
        else
        {
            _provoke.PlayerProvokeID = provokeData.ID;
        }
        // Closes the window after the ID is set, so the result screen has already been notified.
        _provoke.Close();
    }
    #endregion
    #region Callback
    #endregion
    #endregion
}
