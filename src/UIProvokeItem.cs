/*
 * One row of the provoke list. It shows the row's R_ProvokeTalk text and passes clicks to the
 * first delegate the container supplies, which UI_provoke sets to its selection handler.
 */
using UnityEngine;

public class UIProvokeItem : UIContainerItem
{

    #region Field
    UILabel _label;
    UIEventListener _eventListener;
    Provoke _provoke;
    #endregion

    #region Function

    #region Protected
    protected override void Awake()
    {
        _provoke = CommonObject<Provoke>.Object;
        _label = transform.Find("Label").GetComponent<UILabel>();
    }
    public override void DelegateProcess()
    {
        // With no delegate supplied, no click handler is attached, so the row ignores taps.
        if (_delegates == null || _delegates.Length < 1)
        {
            return;
        }
        UIEventListener.Get(gameObject).onClick = delegate(GameObject obj)
        {
            // The clicked GameObject is passed on so the handler can read this row's
            // UIContainerItem data.
            _delegates[0].DynamicInvoke(obj);
        };
    }
    protected override void Refresh()
    {
        R_ProvokeTalk ProvokeTalkData = _data as R_ProvokeTalk;
        // Data of any other type leaves the label's previous text in place.
        if (ProvokeTalkData == null)
        {
            return;
        }
        _label.text = ProvokeTalkData.Text;
    }
    #endregion
    #region Public
    #endregion
    #region Private
    #endregion
    #region Callback
    #endregion
    #endregion
}
