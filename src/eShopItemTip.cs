/// <summary>
/// R_ShopItem.TipType: 0 shows no tip; 1 to 6 show the card's label Label_1 to Label_6.
/// </summary>
public enum eShopItemTip : byte
{
    None = 0,
}
