/*
 * Shows the traffic rule popup, filling its scroll label from the string table row STRING_ID; if
 * that row is missing the label keeps its prefab text. The B01 button hides TrafficRuleUI.
 */
using UnityEngine;

public class UI_Rule_Activity_Traffic : UIControl {
    const ushort STRING_ID = 3;
    private GameObject _GoClose;
	private UILabel _label;
	
	protected override void Create()
    {
        PrefabControl pClone = GetComponent<PrefabControl>();
        Transform trans = pClone.CloneObject.transform;

        UIControl.GetObject(trans, "B01", out _GoClose);
		UIControl.GetObject(trans, "Rule_Live/Drag/L01", out _label);
        R_String data = TableData.GetData<R_String>(STRING_ID);
        if (data != null)
        {
            _label.text = data.Text;
        }

		UIEventListener.Get(_GoClose).onClick = (GameObject go) =>
 		{
            UIStation.Class<TrafficRuleUI>().Hide();
		};
    }
}
