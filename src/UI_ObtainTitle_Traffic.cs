/*
 * Fills and controls the popup announcing a newly obtained title, taking its data from the shared
 * ObtainTitle object. Create binds the widgets from the cloned prefab and routes the button to
 * ObtainTitle.ClosePrompt. UpdateView copies the title's picture, name and description into the
 * widgets. HideExcludeMask and ShowExcludeMask switch every sibling of MaskScreen off or on,
 * leaving the mask itself as it is.
 */
using UnityEngine;

public class UI_ObtainTitle_Traffic : UIControl
{
    private UISprite _headIcon;
    private UILabel  _titleName;
    private UILabel  _description;
    private GameObject _button;
    private Transform _toMask;

    private ObtainTitle _obtainTitle;

    protected override void Create()
    {
        PrefabControl pClone = GetComponent<PrefabControl>();
        Transform trans = pClone.CloneObject.transform;

        UIControl.GetObject(trans, "title_icon", out _headIcon);
        UIControl.GetObject(trans, "title_icon/title", out _titleName);
        UIControl.GetObject(trans, "L02", out _description);
        UIControl.GetObject(trans, "Button", out _button);
        UIControl.GetObject(trans, "MaskScreen", out _toMask);

        // The lambda reads _obtainTitle only when clicked, so assigning it after this line still
        // works.
        UIEventListener.Get( _button).onClick = (p) => {
            _obtainTitle.ClosePrompt();
        };

        _obtainTitle = CommonObject<ObtainTitle>.Object;
    }

    /// <summary>
    /// 更新顯示內容
    /// </summary>
    public void UpdateView()
    {
        ImageManager im = CommonObject<ImageManager>.Object;
        // Data must be set on ObtainTitle before this is called; the picture is resolved by name
        // through ImageManager.
        im.GetPic(_headIcon, _obtainTitle.Data.PicName);
        _titleName.text = _obtainTitle.Data.TitleName;
        _description.text = _obtainTitle.Data.Content;
    }

    /// <summary>
    /// 隱藏除了MaskScreen的所有孩子
    /// </summary>
    public void HideExcludeMask()
    {
        // Walks the siblings of MaskScreen under its parent, so any child added there is hidden as
        // well.
        Transform parent = _toMask.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (child != _toMask)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 顯示除了MaskScreen的所有孩子, 除了L01
    /// </summary>
    public void ShowExcludeMask()
    {
        Transform parent = _toMask.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            // L01 is skipped, so once HideExcludeMask has turned it off, this method leaves it
            // hidden.
            if (child != _toMask)
                if (!child.name.Equals("L01"))
                    child.gameObject.SetActive(true);
        }
    }
}
