/*
 * Stage-selection screen with a scrolling row of stage balls built from the R_Stage table, a
 * return button and a rules panel. Create fills the container with the unlocked stages plus up to
 * three locked ones, places the other template items after them, refreshes the container and wires
 * the buttons. Clicking a ball reaches OnSelectedStage through the container's delegate. That
 * handler stores the stage on the shared Stage object and starts the match.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_star2 : UIControl
{
    #region Define and Variable
    GameObject[] _GoRoots = new GameObject[3];

    GameObject _GoReturn;
    GameObject _GoRule;
    GameObject _GoRuleReturn;

    GameObject[] _GoBalls = new GameObject[5];

    GameObject _GoBallContainer;
    UIContainer _ballContainer;

    UIGrid _Grid;

    List<R_Stage> _classList = new List<R_Stage>();

    Stage _stage;

    R_Stage _locateStageData;
    #endregion

    protected override void Create()
    {
        _stage = CommonObject<Stage>.Object;

        PrefabControl pc = GetComponent<PrefabControl>();
        Transform canvasObj = pc.CloneObject.transform;
        GetObject(canvasObj, "G01", out _GoRoots[1]);
        GetObject(canvasObj, "G02", out _GoRoots[2]);

        GetObject(canvasObj, "G02/B01", out _GoRuleReturn);
        GetObject(_GoRoots[1], "B01", out _GoReturn);
        GetObject(_GoRoots[1], "B02", out _GoRule);

        GetObject(_GoRoots[1], "Scroll View", out _GoBallContainer);
        GetObject<UIGrid>(_GoRoots[1], "Scroll View", out _Grid);
        GetObject(_GoRoots[1], "Scroll View/Item1", out _GoBalls[0]);
        GetObject(_GoRoots[1], "Scroll View/Item2", out _GoBalls[1]);
        GetObject(_GoRoots[1], "Scroll View/Item3", out _GoBalls[2]);
        GetObject(_GoRoots[1], "Scroll View/Item4", out _GoBalls[3]);
        GetObject(_GoRoots[1], "Scroll View/Item5", out _GoBalls[4]);
        // Item1 is registered as the "ball" template with a UIStageBallItem attached. Delegates
        // index 0 is the one that item's click invokes.
        _GoBalls[0].AddComponent<UIStageBallItem>();
        _ballContainer = _GoBallContainer.AddComponent<UIContainer>();
        _ballContainer.AddPrefab("ball", _GoBalls[0]);
        _ballContainer.Delegates = new System.Delegate[1];
        _ballContainer.Delegates[0] = new UIEventListener.VoidDelegate(OnSelectedStage);

        List<R_Stage> stages = TableData.GetList<R_Stage>();

        Vector3 pos = Vector3.zero;

        _locateStageData = null;

        // Counts how many more locked stages may be listed; the third locked stage is still added
        // before the loop stops. Example: if only the first four of ten stages are unlocked, items
        // for stages 1 to 7 are added.
        byte nFillCount = 3;
        for (int i = 0; i < stages.Count; i++)
        {
            _ballContainer.AddItem("ball", stages[i], pos);
            pos.x += _Grid.cellWidth;

            bool isUnlock = PlayerControl.CurrentControl.PlayerData.Lv >= stages[i].OpenLv;

            if (isUnlock)
            {
                // Ends up holding the last unlocked stage in table order.
                _locateStageData = stages[i];
            }
            else
            {
                --nFillCount;
                if (nFillCount == 0)
                {
                    break;
                }
            }
        }

        // Item2 to Item5 are lined up one cell apart after the last added ball.
        for (int i = 1; i <= 4; ++i)
        {
            _GoBalls[i].transform.localPosition = pos;
            pos.x += _Grid.cellWidth;
        }

        _ballContainer.Refresh();

        UIEventListener.Get(_GoReturn).onClick = delegate(GameObject g)
        {
            UIStation.Class<StageUI>().Hide();
            UIStation.Class<MainMenuUI>().Show();
        };

        UIEventListener.Get(_GoRule).onClick = delegate(GameObject g)
        {
            _GoRoots[2].SetActive(true);
        };
        UIEventListener.Get(_GoRuleReturn).onClick = delegate(GameObject g)
        {
            _GoRoots[2].SetActive(false);
        };

	    // The screen starts with the rules panel hidden.
	    StageInit ();

    }

    void OnSelectedStage(GameObject go)
    {
        UIContainerItem win = go.GetComponent<UIContainerItem>();

        R_Stage stageData = win.Data as R_Stage;

        if (stageData == null)
        {
            return;
        }

        // Locked stages are rejected here as well as being marked by a lock icon on the item.
        if (PlayerControl.CurrentControl.PlayerData.Lv < stageData.OpenLv)
        {
            return;
        }

        _stage.StageData = stageData;

        // Entry from this screen is flagged as not spending diamonds before the match starts.
        _stage.IsSpendDiamond = false;

        _stage.EnterVersus();
    }
    
    public void SetData()
    {
        TableField<R_Stage> _Stage;
        TableData.GetTable(out _Stage);

        // A missing table leaves the previous list in place.
        if (_Stage == null)
        {
            return;
        }

        _classList = _Stage.List;
    }

	void StageInit()
	{
		_GoRoots[2].SetActive (false);

	}
}
