/*
 * Holds one title entry's cached child sprites and label, plus a selection flag whose setter shows
 * or hides the selection sprite.
 */
using UnityEngine;

public class TitleNameData : MonoBehaviour
{
    private UISprite m_Sprite_Select;
    private UISprite m_Sprite_Icon;
    private UILabel m_Label_Name;

    private bool IsChoose;
    /// <summary>
    /// The setter touches m_Sprite_Select, so Init must have run before any assignment.
    /// </summary>
    public bool m_IsChoose
    {
        get { return IsChoose; }
        set
        {
            IsChoose = value;
            m_Sprite_Select.gameObject.SetActive(IsChoose);
        }
    }



    public void Init()
    {
        m_Sprite_Select = Extension.FindChild(gameObject, "B01/BCTN02_D").GetComponent<UISprite>();
        m_Sprite_Icon = Extension.FindChild(gameObject, "B01/icon").GetComponent<UISprite>();
        m_Label_Name = Extension.FindChild(gameObject, "B01/icon").GetComponent<UILabel>();
        // Init ends with the entry deselected, which hides the selection sprite.
        m_IsChoose = false;
    }
}
