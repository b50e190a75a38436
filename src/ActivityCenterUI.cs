/*
 * Runs the activity-center screen: Attach adds a UI_Daren_1 component to the second prefab object,
 * Create looks it up again, and SetEffect passes the on/off flag on to it.
 */
using System.Xml.Serialization;
using UnityEngine;
[AddComponentMenu("UI/ActivityCenter")]
public class ActivityCenterUI : UIController, IUIPrefab
{
    UI_Daren_1 m_Daren1Script;

    protected GameObject ActivityCenter;

    void IUIPrefab.Attach(GameObject[] go)
    {
        ActivityCenter = go[1];
        ActivityCenter.AddComponent<UI_Daren_1>();
    }

    protected override void Create()
    {
        m_Daren1Script = base.gameObject.GetComponent<UI_Daren_1>("ActivityCenterUI(Clone)/ActivityCenter");
    }


  
    //啟動關閉流星特效
    public void SetEffect(bool iIsTrue)
    {
        m_Daren1Script.SetEffect_Daren(iIsTrue);
    }

}
