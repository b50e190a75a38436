/*
 * Attach adds a UI_shop to the second prefab object. Create later fetches that component by path,
 * and UpdateTipPic forwards to its ShowSellItem.
 */
using UnityEngine;
public class ShopUI : UIController, IUIPrefab
{
    private UI_shop m_ShopScript;
    protected GameObject Menu;

    void IUIPrefab.Attach ( GameObject[] go )
    {
        Menu = go [1]; // The first objec is control
        Menu.AddComponent<UI_shop>();
    }

    protected override void Create()
    {
        m_ShopScript = this.FindChild("ShopUI(Clone)/Menu").GetComponent<UI_shop>();
    }
    
    public void UpdateTipPic()
    {
        m_ShopScript.ShowSellItem();    
    }
}
