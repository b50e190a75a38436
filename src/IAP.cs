/*
 * Runs Google Play in-app billing for the shop table and reports each purchase to a payment
 * server. Init builds one instance, lists every R_ShopItem, subscribes to the GoogleIABManager
 * events and starts billing. A billing-supported event then queries the inventory, and a
 * successful query marks matching items open and enables buying. The static m_IsBuy flag is the
 * shared gate: PurchaseProduct clears it, and it is set again when a purchase fails or when the
 * server post finishes. A successful purchase is consumed and posted with a keyed hash, and the
 * server's numeric reply is shown to the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IAP
{
  public static string m_Key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
  public static IAP m_Self;
  /// <summary>
  /// Purchase gate: true only after an inventory query succeeds and false while a purchase is in
  /// flight, so a second PurchaseProduct call before the first settles does nothing.
  /// </summary>
  public static bool m_IsBuy;
  /// <summary>
  /// One entry per shop table row, built by SetIAPData; m_IsOpen starts false and is set by
  /// GetProductSuccessEvent.
  /// </summary>
  public List<IAPData> m_IAPDataList;
  public static string m_MoneyUrl = "http://payment.game.example/GoogleAddPoint.aspx";
  public static string m_ServerKey = "YOUR_SERVER_KEY";

  public static void Init()
  {
    // Returns at once if already initialized, so the billing event handlers are subscribed only
    // once.
    if (IAP.m_Self != null)
      return;
    IAP.m_Self = new IAP();
    IAP.m_IsBuy = false;
    IAP.m_Self.SetIAPData();
    IAP.m_Self.AddEvent();
    IAP.m_Self.InitIAP();
  }

  public void SetIAPData()
  {
    this.m_IAPDataList = new List<IAPData>();
    List<R_ShopItem> list = TableData.GetList<R_ShopItem>();
    for (int index = 0; index < list.Count; ++index)
    {
      IAPData iapData = new IAPData();
      iapData.m_ItemData = list[index];
      iapData.m_IsOpen = false;
      this.m_IAPDataList.Add(iapData);
    }
  }

  public void AddEvent()
  {
    GoogleIABManager.billingSupportedEvent += new Action(this.IAPSupportEvent);
    GoogleIABManager.billingNotSupportedEvent += new Action<string>(this.IAPNotSupportEvent);
    GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(this.GetProductSuccessEvent);
    GoogleIABManager.queryInventoryFailedEvent += new Action<string>(this.GetProductFailEvent);
    GoogleIABManager.purchaseSucceededEvent += new Action<GooglePurchase>(this.PurchaseProductSuccessEvent);
    GoogleIABManager.purchaseFailedEvent += new Action<string, int>(this.PurchaseProductFailEvent);
    GoogleIABManager.consumePurchaseSucceededEvent += new Action<GooglePurchase>(this.ConsumeProductSuccessEvent);
    GoogleIABManager.consumePurchaseFailedEvent += new Action<string>(this.ConsumeProductFailEvent);
  }

  public void InitIAP()
  {
    GoogleIAB.init(IAP.m_Key);
  }

  public void GetProductList()
  {
    // One SKU per shop row, in table order; duplicate ItemIDs are passed on as they are.
    string[] skus = new string[this.m_IAPDataList.Count];
    for (int index = 0; index < this.m_IAPDataList.Count; ++index)
      skus[index] = this.m_IAPDataList[index].m_ItemData.ItemID;
    GoogleIAB.queryInventory(skus);
  }

  public void PurchaseProduct(string iProductID)
  {
    // Drops the request when buying is not enabled yet or another purchase is still pending.
    if (!IAP.m_IsBuy)
      return;
    IAP.m_IsBuy = false;
    GoogleIAB.consumeProduct(iProductID);
    GoogleIAB.purchaseProduct(iProductID);
  }

  public void IAPSupportEvent()
  {
    this.GetProductList();
  }

  public void IAPNotSupportEvent(string iErrorStr)
  {
    CommonFunction.DebugMsg("IAPNotSupportEvent");
  }

  public void GetProductSuccessEvent(List<GooglePurchase> iPurchaseList, List<GoogleSkuInfo> iSkuInfoList)
  {
    // Buying is enabled on any successful query, even one that returns no SKU info.
    IAP.m_IsBuy = true;
    for (int i = 0; i < iSkuInfoList.Count; i++)
    {
      // Only the first shop row with a matching ItemID is marked open; SKUs the table does not
      // list are ignored.
      if (m_IAPDataList.Exists(Item => Item.m_ItemData.ItemID == iSkuInfoList[i].productId))
      {
        m_IAPDataList.Find(Item => Item.m_ItemData.ItemID == iSkuInfoList[i].productId).m_IsOpen = true;
      }
    }
  }

  public void GetProductFailEvent(string iErrorStr)
  {
    CommonFunction.DebugMsg("GetProductFailEvent");
  }

  public void PurchaseProductSuccessEvent(GooglePurchase iPurchase)
  {
    GoogleIAB.consumeProduct(iPurchase.productId);
    // The uid is the Facebook user ID with "@fb" appended, e.g. "123@fb".
    string str1 = FBController.Instance.UserID + "@fb";
    CommonFunction.DebugMsg("_UID = " + str1);
    string str2 = PlayerControl.CurrentControl.PlayerData.ServerNo.ToString();
    CommonFunction.DebugMsg("_ServerNo = " + str2);
    string str3 = PlayerControl.CurrentControl.PlayerData.ServerFlow.ToString();
    CommonFunction.DebugMsg("_ServerFlow = " + str3);
    string originalJson = iPurchase.originalJson;
    string signature = iPurchase.signature;
    // The hash input is uid, server number, flow, the raw signature and the server key joined in
    // that order, e.g. "123@fb" + "2" + "5" + signature + key; the ToMD5 result is lowercased when
    // posted.
    string s = Encoding.ASCII.GetBytes(str1 + str2 + str3 + signature + IAP.m_ServerKey).ToMD5();
    // The posted signature has every '+' replaced with '_', while the hash above uses the
    // unaltered signature; all values are joined into the body without further encoding.
    CoroutineManager.StartCoroutineEx(IAP.PostToServer(IAP.m_MoneyUrl, "uid=" + str1 + "&serverno=" + str2 + "&flow=" + str3 + "&signature=" + iPurchase.signature.Replace("+", "_") + "&message=" + originalJson+ "&hash=" + s.ToLower(), iPurchase));
  }

  public void PurchaseProductFailEvent(string iErrorStr, int iResponce)
  {
    CommonFunction.DebugMsg("PurchaseProductFailEvent iErrorStr = " + iErrorStr + ",iResponce = " + (object) iResponce);
    // Reopens the purchase gate so the player can try again.
    IAP.m_IsBuy = true;
  }

  public void ConsumeProductSuccessEvent(GooglePurchase iPurchase)
  {
    CommonFunction.DebugMsg("ConsumeProductSuccessEvent");
  }

  public void ConsumeProductFailEvent(string iErrorStr)
  {
    CommonFunction.DebugMsg("ConsumeProductFailEvent");
  }

  /// <summary>
  /// Posts the ASCII body and waits for the reply. A network error is only logged; otherwise the
  /// reply text is read as an integer code, codes 0 to 4 each show their own message, and any other
  /// code is shown as a number.
  /// </summary>
  public static IEnumerator PostToServer(string iStrURL, string iStrParm, GooglePurchase iPurchase)
  {
    WWW WWW = new WWW(iStrURL, Encoding.ASCII.GetBytes(iStrParm));
    yield return (object) WWW;
    if (WWW.error != null)
    {
      CommonFunction.DebugMsg("Error：" + WWW.error);
    }
    else
    {
      int kind = Convert.ToInt32(WWW.text);
      switch (kind)
      {
        case 0:
          CommonFunction.DebugMsg("0: 儲值成功");
          UIStation.Class<MessageUI>().MessageShow("儲值成功");
          break;
        case 1:
          CommonFunction.DebugMsg("1: 購買資料有誤");
          UIStation.Class<MessageUI>().MessageShow("購買資料有誤");
          break;
        case 2:
          CommonFunction.DebugMsg("2: 此訂單已存在");
          UIStation.Class<MessageUI>().MessageShow("此訂單已存在");
          break;
        case 3:
          CommonFunction.DebugMsg("3: 伺服器維護中");
          UIStation.Class<MessageUI>().MessageShow("伺服器維護中");
          break;
        case 4:
          CommonFunction.DebugMsg("4: 儲值失敗");
          UIStation.Class<MessageUI>().MessageShow("儲值失敗");
          break;
        default:
          CommonFunction.DebugMsg("_Kind :" + (object) kind + ", 7有參數為空值,8雜湊比對錯誤,9參數錯誤");
          UIStation.Class<MessageUI>().MessageShow("_Kind :" + (object) kind + ", 7有參數為空值,8雜湊比對錯誤,9參數錯誤");
          break;
      }
    }
    // Reached on both the error path and the reply path, reopening the purchase gate.
    IAP.m_IsBuy = true;
  }
}
