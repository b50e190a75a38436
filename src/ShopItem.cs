/*
 * Fills one shop entry's widgets from an R_ShopItem record. Init must run first: it finds six tip
 * markers named Label_1 to Label_6, a first-deposit marker named Label_0, and the icon, name and
 * price widgets. SetItemInfo then hides every marker and shows at most one.
 */
using UnityEngine;
public class ShopItem : MonoBehaviour {
    public const int MAX_ITEM_TYPE = 6;
    
    public const int DEPOSIT_BONUS_FLAG = 1;
    
    public string m_ItemID;
    public UISprite m_ItemIconSprite;
    public UILabel m_ItemNameLabel;    
    public UILabel m_NTDLabel;
    public Transform[] m_ItemTypeTransAy;
    public Transform m_FirstDepositTrans; //for 首儲貨幣翻倍

    void Start () 
    {

    }

    public void Init() 
    {
        m_ItemTypeTransAy = new Transform[MAX_ITEM_TYPE];
        for (int i = 0; i < MAX_ITEM_TYPE; ++i)
        {
            m_ItemTypeTransAy[i] = this.FindChild("Label_" + ( i + 1));
        }
        m_FirstDepositTrans = this.FindChild("Label_" + 0);

        m_ItemIconSprite = this.FindChild("Sprite").GetComponent<UISprite>();
        m_ItemNameLabel = this.FindChild("L01").GetComponent<UILabel>();

        //買幾塊錢
        m_NTDLabel = this.FindChild("Price").GetComponent<UILabel>();
    }

    public void SetItemInfo(R_ShopItem iData) 
    {
        m_ItemID = iData.ItemID;

        this.SetAllItemTypeFalse();
        // The first-deposit marker wins over any tip: it shows when DepositBonus equals
        // DEPOSIT_BONUS_FLAG and the FirstDepositBonus state sign is not yet set.
        if (PlayerControl.CurrentControl.PlayerData.DepositBonus
            == DEPOSIT_BONUS_FLAG
            && !PlayerControl.GetStateSign((int)ePlayerStateSign.FirstDepositBonus))
        {
            m_FirstDepositTrans.gameObject.SetActive(true);
        }
        else if (iData.TipType != (int)eShopItemTip.None) 
        {
            // TipType is one-based here, so TipType 1 lights m_ItemTypeTransAy[0], the child named
            // Label_1.
            m_ItemTypeTransAy[iData.TipType - 1].gameObject.SetActive(true);
        }
        
        m_ItemNameLabel.text = iData.ItemName;
        // For example, an NTD of 150 displays as NT 150.
        m_NTDLabel.text = "NT " + iData.NTD;
    }

    public void SetAllItemTypeFalse()
    { 
        for (int i = 0; i < MAX_ITEM_TYPE; ++i)
        {
            m_ItemTypeTransAy[i].gameObject.SetActive(false);
        }
        
        m_FirstDepositTrans.gameObject.SetActive(false);
    }

    void Update () 
    {
    }
}
