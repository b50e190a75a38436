/// <summary>
/// Pairs a shop table row with whether the store's inventory query returned its SKU.
/// </summary>
public class IAPData
{
  public R_ShopItem m_ItemData;
  public bool m_IsOpen;
}
