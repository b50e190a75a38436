/*
 * Builds the in-app purchase shop page. It clones one item template into six slots laid out in a
 * grid, then shows or hides each slot from the IAP product list. Create must run first: it finds
 * the root, sets the background, wires the back button and fills m_SellItemObjAy, which
 * ShowSellItem and the buy handler depend on. Each slot's "B01" button reports its click to
 * ItemBuyBtnEvent, which reads the ShopItem on the button's parent to pick the product id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenvoTec;

public class UI_shop : UIControl
{
    // Create
    public Transform m_RootTrans;
    public Transform m_CloneItemTrans;
    public Transform[] m_SellItemObjAy;
    public List<IAPData> m_TestData;

    private const int SELL_ITEM_NUM = 6;
    private const int ITEM_START_X = -299;
    private const int ITEM_START_Y = 91;
    private const int ITEM_GAP_X = 299;
    private const int ITEM_GAP_Y = 256;
    private const int ITEM_ROW_NUM = 3;
    private const string BACKGROUND_SPRITE_NAME = "background_002";

    protected override void Create()
    {
        // 主根節點
        m_RootTrans = this.FindChild("UI_shop(Clone)");

        CommonObject<ImageManager>.Object.GetPic(m_RootTrans.FindChild("BGTexture").GetComponent<UISprite>(), BACKGROUND_SPRITE_NAME);

        // 返回按鈕
        UIEventListener.Get(m_RootTrans.FindChild("B00").gameObject).onClick = BackBtnEvent;

        // 複製元件
        m_CloneItemTrans = m_RootTrans.FindChild("G01");

        // 販賣商品
        m_SellItemObjAy = new Transform[SELL_ITEM_NUM];
        CreateSellItem();
        ShowSellItem();
    }

    /// <summary>
    /// Builds six open entries from R_ShopItem rows 1 to 6, where the row id is the slot index plus
    /// one.
    /// </summary>
    private void InitTestItem()
    {
        m_TestData = new List<IAPData>();
        for (int i = 0; i < SELL_ITEM_NUM; i++)
        {
            IAPData itemData = new IAPData();
            itemData.m_IsOpen = true;
            R_ShopItem shopItemData = TableData.GetData<R_ShopItem>(i + 1);
            itemData.m_ItemData = shopItemData;
            m_TestData.Add(itemData);
        }
    }

    /// <summary>
    /// 建立販賣商品
    /// </summary>
    private void CreateSellItem()
    {
        // 建立實體
        for (int i = 0; i < SELL_ITEM_NUM; i++)
        {
            GameObject sellItemObj = Instantiate(m_CloneItemTrans.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            sellItemObj.transform.parent = m_RootTrans;
            sellItemObj.transform.localScale = new Vector3(0.87f, 0.87f, 0.87f);
            // Three columns 299 apart start at x -299, and rows 256 apart start at y 91. For
            // example, slot 4 lands at x 0, y -165.
            sellItemObj.transform.localPosition = new Vector3(ITEM_START_X + ((i % 3) * ITEM_GAP_X), ITEM_START_Y - ((i / 3) * ITEM_GAP_Y), 0);
            sellItemObj.name = "SellItem" + i;
            sellItemObj.AddComponent<ShopItem>().Init();
            Transform buyBtnTrans = sellItemObj.FindChild("B01");
            UIEventListener.Get(buyBtnTrans.gameObject).onClick = ItemBuyBtnEvent;
            sellItemObj.SetActive(true);
            m_SellItemObjAy[i] = sellItemObj.transform;
        }
    }

    /// <summary>
    /// 顯示販賣商品
    /// </summary>
    public void ShowSellItem()
    {
        IAPData testIapData = new IAPData();
        // Without an IAP instance, every slot is hidden.
        if (IAP.m_Self == null)
        {
            for (int j = 0; j < m_SellItemObjAy.Length; j++)
            {
                m_SellItemObjAy[j].gameObject.SetActive(false);
            }
            return;
        }
        for (int i = 0; i < m_SellItemObjAy.Length; i++)
        {
            // Slot i shows list entry i only when that entry exists and is open. Slots beyond the
            // list's length stay hidden.
            if (i < IAP.m_Self.m_IAPDataList.Count)
            {
                testIapData = IAP.m_Self.m_IAPDataList[i];
                if (testIapData.m_IsOpen == true)
                {
                    m_SellItemObjAy[i].GetComponent<ShopItem>().SetItemInfo(testIapData.m_ItemData);
                    m_SellItemObjAy[i].gameObject.SetActive(true);
                }
                else
                {
                    m_SellItemObjAy[i].gameObject.SetActive(false);
                }
            }
            else
            {
                m_SellItemObjAy[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 商品購買動作
    /// </summary>
    /// <param name="iObj"></param>
    public void ItemBuyBtnEvent(GameObject iObj)
    {
        // The clicked object is the B01 button, so its parent is the slot holding the ShopItem.
        ShopItem itemCompon = iObj.transform.parent.GetComponent<ShopItem>();
        IAP.m_Self.PurchaseProduct(itemCompon.m_ItemID);
    }

    /// <summary>
    /// 返回按鈕動作
    /// </summary>
    /// <param name="iObj"></param>
    public void BackBtnEvent(GameObject iObj)
    {
        UIStation.Class<ShopUI>().Hide();
        // Main-menu effects are turned back on only when that menu exists.
        if (UIStation.Exist<MainMenuUI>())
        {
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(true);
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(true);
        }
    }
}
