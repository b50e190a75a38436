/*
 * Fills and drives the head-obtain popup from the shared ObtainHead. UpdateView copies the icon,
 * title and description into the widgets, and the button calls ObtainHead.ClosePrompt. The two
 * mask methods hide or restore every sibling of MaskScreen.
 */
using UnityEngine;
using MathLib;
using FenvoTec;

public class UI_ObtainHead : UIControl
{
    private UISprite _headIcon;
    private UILabel _titleName;
    private UILabel _description;
    private GameObject _button;
    private Transform _toMask;
    private ObtainHead _obtainHead;

    protected override void Create()
    {
        PrefabControl pCtrl = GetComponent<PrefabControl>();
        Transform tf = pCtrl.CloneObject.transform;
        GetObject<UISprite>(tf, "title_icon", out _headIcon);
        GetObject<UILabel>(tf, "title_icon/title", out _titleName);
        GetObject<UILabel>(tf, "L02", out _description);
        GetObject(tf, "Button", out _button);
        GetObject<Transform>(tf, "MaskScreen", out _toMask);
        // The handler reads _obtainHead only when clicked, so assigning it after this line is
        // enough.
        UIEventListener.Get(_button).onClick = delegate(GameObject o)
        {
            _obtainHead.ClosePrompt();
        };
        _obtainHead = CommonObject<ObtainHead>.Object;
    }

    /// <summary>
    /// Needs both HeadData and TitleData on ObtainHead to be set.
    /// </summary>
    public void UpdateView()
    {
        ImageManager img = CommonObject<ImageManager>.Object;
        img.GetPic(_headIcon, _obtainHead.HeadData.PicName);
        _titleName.text = _obtainHead.TitleData.TitleName;
        _description.text = _obtainHead.TitleData.Content;
    }

    public void HideExcludeMask()
    {
        Transform parent = _toMask.transform.parent;
        Transform temp;
        for (int i = 0; i < parent.childCount; ++i)
        {
            temp = parent.GetChild(i);
            if (temp != _toMask)
                temp.gameObject.SetActive(false);
        }      
    }

    public void ShowExcludeMask()
    {
        Transform parent = _toMask.transform.parent;
        Transform temp;
        for (int i = 0; i < parent.childCount; ++i)
        {
            temp = parent.GetChild(i);
            // L01 is skipped, so an L01 sibling stays inactive after a hide and show cycle;
            // neither method toggles MaskScreen itself.
            if (temp != _toMask && !temp.name.Equals("L01"))
                temp.gameObject.SetActive(true);
        }
    }
}
