/*
 * Fills the traffic reward popup from the gift row of the current DarenStage, all inside Create.
 * When no gift row exists every text is cleared and the logo hidden. Otherwise a format string
 * from the string table receives two numeric parts each of the gift's start and end values, and
 * the rule, reward text and optional logo are shown. The close button hides TrafficPrizeUI.
 */
using UnityEngine;

public class UI_Reward_Traffic : UIControl
{
    private UILabel   _activityDate;
    private UILabel[] _labels = new UILabel[2];
    private UISprite _logoSprite;
    private GameObject _GoClose;

    const byte COMPNY_ID = 152;
    const ushort STRING_ID = 4;
    protected override void Create()
    {
        PrefabControl pClone = GetComponent<PrefabControl>();
        Transform trans = pClone.CloneObject.transform;

        UIControl.GetObject(trans, "L01", out _activityDate);
        UIControl.GetObject(trans, "G01/L01", out _labels[0]);
        UIControl.GetObject(trans, "G02/L01", out _labels[1]);
        UIControl.GetObject(trans, "G03/G01/S01", out _logoSprite);
        UIControl.GetObject(trans, "Button", out _GoClose);

        UIEventListener.Get(_GoClose).onClick = (GameObject o) =>
            {
                UIStation.Class<TrafficPrizeUI>().Hide();
            };
        DarenStage ds = CommonObject<DarenStage>.Object;

        R_Gift gift = null;
        // Both a failed lookup and a null result fall into the empty branch, so the widgets never
        // show stale prefab text.
        if( !TableData.GetData(ds.StageData.ID, out gift) || gift == null )
        {
            _activityDate.text = string.Empty;
            _labels[0].text = string.Empty;
            _labels[1].text = string.Empty;
            _logoSprite.gameObject.SetActive(false);
        }
        else
        {
            R_String st = TableData.GetData<R_String>(STRING_ID);
            // Each value yields two numbers: the pair of digits just above the last two, then the
            // last two; for 51207, % 10000 gives 1207, / 100 gives 12, and % 100 gives 7. The
            // format string needs four placeholders.
            _activityDate.text = string.Format(st.Text ,gift.StartDate % 10000u / 100u,
                                                        gift.StartDate % 100u,
                                                        gift.EndDate % 10000u / 100u,
                                                        gift.EndDate % 100u
                        );
            _labels[0].text = gift.RuleContent;
            _labels[1].text = gift.RewardContent;

            // An empty Logo hides the sprite instead of loading nothing into it.
            if (string.IsNullOrEmpty(gift.Logo))
            {
                _logoSprite.gameObject.SetActive(false);
            }
            else
            {
                _logoSprite.gameObject.SetActive(true);
                UISprite_Extra.LoadSprite(_logoSprite, gift.Logo);
            }
        }
    }
}
