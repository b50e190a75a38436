/*
 * Stage-ball page. On Create it looks up six ball objects, B01 through B06, under the
 * PrefabControl's cloned canvas and stores them in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_star : UIControl
{
    #region Define and Variable
    GameObject[] _GoBalls = new GameObject[6];

    List<R_Stage> _classList = new List<R_Stage>();
    #endregion

    protected override void Create()
    {
        PrefabControl pc = GetComponent<PrefabControl>();
        Transform canvasObj = pc.CloneObject.transform;

        GetObject(canvasObj, "B01", out _GoBalls[0]);
        GetObject(canvasObj, "B02", out _GoBalls[1]);
        GetObject(canvasObj, "B03", out _GoBalls[2]);
        GetObject(canvasObj, "B04", out _GoBalls[3]);
        GetObject(canvasObj, "B05", out _GoBalls[4]);
        GetObject(canvasObj, "B06", out _GoBalls[5]);
    }

    public void SetData(List<R_Stage> list)
    {
    }


}
