/*
 * Drives the Daren prop purchase window. DarenPurchase holds the chosen item, the amount and the
 * IsResult flag, and opens or hides the window through TipWindowUI. UI_DarenPurchase owns two
 * child views, a purchase form and a result page, and UpdateView shows whichever one IsResult
 * selects. The form changes the amount through AddAmount and sends the order with RequestPurchase,
 * and PurchaseResult turns the Result code into either the result page or a notice. From the
 * result page the player can close the window or reopen the form for the same item.
 */
using FenvoTec;
using System.Collections;
using UnityEngine;

public class UI_DarenPurchase : UnityEngine.MonoBehaviour
{
    private DarenPurchase _darenPurchase;
    private FenvoTec.UIDarenPurchase _PurchaseView;
    private FenvoTec.UIDarenPurchaseResult _PurchaseResultView;

    /// <summary>
    /// Index 0 is the purchase form root and index 1 the result page root; CallForUpdate keeps
    /// exactly one of them active.
    /// </summary>
    private UnityEngine.GameObject[] _GoRoots = new UnityEngine.GameObject[2];

    private void Awake()
    {
        _darenPurchase = CommonObject<DarenPurchase>.Object;

        UIControl.GetObject(this.transform, "Purchase_E", out _GoRoots[0]);
        UIControl.GetObject(this.transform, "Purchase_Y", out _GoRoots[1]);

        _PurchaseView = new FenvoTec.UIDarenPurchase(_GoRoots[0]);
        _PurchaseResultView = new FenvoTec.UIDarenPurchaseResult(_GoRoots[1]);
    }

    /// <summary>
    /// The object is activated first because Unity does not start a coroutine on an inactive
    /// GameObject.
    /// </summary>
    public void UpdateView()
    {
        this.gameObject.SetActive(true);
        StartCoroutine(CallForUpdate());
    }

    /// <summary>
    /// Waits one frame, then switches roots by IsResult and refreshes only the view that is now
    /// visible.
    /// </summary>
    private IEnumerator CallForUpdate()
    {
        yield return null;

        if (!_darenPurchase.IsResult)
        {
            _GoRoots[0].SetActive(true);
            _GoRoots[1].SetActive(false);
            _PurchaseView.UpdateAll();
        }
        else
        {
            _GoRoots[0].SetActive(false);
            _GoRoots[1].SetActive(true);
            _PurchaseResultView.UpdateAll();
        }
    }
}

namespace FenvoTec
{
    /// <summary>
    /// 道具購買介面
    /// </summary>
	public class UIDarenPurchase : ViewPageBase
	{
        private DarenPurchase _darenPurchase;

        private UILabel _showName;
        private UILabel _showAmount;
        private UnityEngine.GameObject _GoAdd1;
        private UnityEngine.GameObject _GoSub1;
        private UnityEngine.GameObject _GoAdd10;
        private UnityEngine.GameObject _GoSub10;
        private UILabel _diamond;
        private UnityEngine.GameObject _GoSure;
        private UnityEngine.GameObject _GoCancel;

        /// <summary>
        /// The four amount buttons adjust the amount through AddAmount and redraw at once, so the
        /// clamped value and price show right away. Confirm only issues the request and redraws
        /// nothing.
        /// </summary>
        public UIDarenPurchase(UnityEngine.GameObject view)
            : base(view)
        {
            _darenPurchase = CommonObject<DarenPurchase>.Object;

            UIControl.GetObject<UILabel>(this.transform, "L02", out _showName);
            UIControl.GetObject<UILabel>(this.transform, "L03", out _showAmount);
            UIControl.GetObject(this.transform, "BTN_Add", out _GoAdd1);
            UIControl.GetObject(this.transform, "BTN_Add10", out _GoAdd10);
            UIControl.GetObject(this.transform, "BTN_Sub", out _GoSub1);
            UIControl.GetObject(this.transform, "BTN_Sub10", out _GoSub10);
            UIControl.GetObject<UILabel>(this.transform, "diamond01/Label", out _diamond);
            UIControl.GetObject(this.transform, "B01", out _GoSure);
            UIControl.GetObject(this.transform, "B02", out _GoCancel);

            UIEventListener.Get(_GoAdd1).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.AddAmount(1);
                    UpdateAll();
                };
            UIEventListener.Get(_GoAdd10).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.AddAmount(10);
                    UpdateAll();
                };
            UIEventListener.Get(_GoSub1).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.AddAmount(-1);
                    UpdateAll();
                };
            UIEventListener.Get(_GoSub10).onClick = (UnityEngine.GameObject obj) =>
            {
                _darenPurchase.AddAmount(-10);
                UpdateAll();
            };

            UIEventListener.Get(_GoSure).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.RequestPurchase();
                };
            UIEventListener.Get(_GoCancel).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.HidePurchase();
                };
        }

        private void UpdateName()
        {
            _showName.text = _darenPurchase.ItemData.Name;
        }

        private void UpdateAmount()
        {
            _showAmount.text = _darenPurchase.PurchaseAmount.ToString();
        }

        /// <summary>
        /// Total cost is the unit price times the amount. A unit price of 5 and an amount of 12
        /// show 60, and an item with no price row shows 0.
        /// </summary>
        private void UpdateDiamond()
        {
            int tDiamond = _darenPurchase.GetOnePrice() * _darenPurchase.PurchaseAmount;
            _diamond.text = tDiamond.ToString();
        }

        /// <summary>
        /// Does nothing while IsResult is set, which is when the result page is shown instead of
        /// this form.
        /// </summary>
        public void UpdateAll()
        {
            if (_darenPurchase.IsResult) return;
            this.UpdateName();
            this.UpdateAmount();
            this.UpdateDiamond();
        }
	}

    /// <summary>
    /// 道具購買結果介面
    /// </summary>
    public class UIDarenPurchaseResult : ViewPageBase
    {
        private DarenPurchase _darenPurchase;

        private UILabel _showResult;
        private UnityEngine.GameObject _GoSure;
        private UnityEngine.GameObject _GoPurchase;

        public UIDarenPurchaseResult(UnityEngine.GameObject view)
            : base(view)
        {
            _darenPurchase = CommonObject<DarenPurchase>.Object;

            UIControl.GetObject<UILabel>(this.transform, "L03", out _showResult);
            UIControl.GetObject(this.transform, "B01", out _GoSure);
            UIControl.GetObject(this.transform, "B02", out _GoPurchase);

            UIEventListener.Get(_GoSure).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.HidePurchase();
                };

            // Buying again goes through ShowPurchase. It keeps the same ItemData but resets the
            // amount to 1 and clears IsResult.
            UIEventListener.Get(_GoPurchase).onClick = (UnityEngine.GameObject obj) =>
                {
                    _darenPurchase.ShowPurchase();
                };
        }

        public void UpdateAll()
        {
            if (!_darenPurchase.IsResult) return;
            // NGUI color tags highlight the item name and switch back to white before the amount.
            _showResult.text = string.Format("你購買[00ffde]{0}[ffffff] X{1}成功", _darenPurchase.ItemData.Name, _darenPurchase.PurchaseAmount);
        }
    }
}

/// <summary>
/// Holds the purchase state and actions. The stage panel fills it in and both purchase views read
/// it through CommonObject.
/// </summary>
public class DarenPurchase
{
    public R_Item ItemData;
    public ushort MaxAmount;
    public ushort OwnAmount;
    /// <summary>
    /// False while the form is in use and true once a successful result is shown. Only ShowPurchase
    /// and ShowPurchaseResult change it.
    /// </summary>
    public bool IsResult { get; private set; }
    public int PurchaseAmount;

    public ushort ItemID;
    public ushort Amount;
    public byte Result;

    /// <summary>
    /// Every opening of the form starts from an amount of 1. ShowAction is handed to
    /// TipWindowUI.Show and selects the DarenPurchase frame.
    /// </summary>
    public void ShowPurchase()
    {
        IsResult = false;
        PurchaseAmount = 1;
        UIStation.Class<TipWindowUI>().Show(this.ShowAction);
    }

    public void ShowPurchaseResult()
    {
        IsResult = true;
        UIStation.Class<TipWindowUI>().Show(this.ShowAction);
    }

    public void HidePurchase()
    {
        UIStation.Class<TipWindowUI>().Hide();
    }

    private void ShowAction()
    {
        TipWindowUI t = UIStation.Class<TipWindowUI>();
        t.SetTipFrame(eTipFrame.DarenPurchase);
    }

    /// <summary>
    /// Going down to 0 or below warns about the minimum of 1. Going up warns when OwnAmount plus
    /// the amount exceeds MaxAmount, or when the amount exceeds 100. The final clamp always leaves
    /// 1 to 100: 95 plus 10 gives 105, shows the 100 limit notice and ends at 100, while 5 minus 10
    /// ends at 1.
    /// </summary>
    public void AddAmount(int addValue)
    {
        if (addValue < 0)
        {
            this.PurchaseAmount += addValue;
            if (this.PurchaseAmount <= 0)
            {
                UIStation.Class<MessageUI>().MessageShow("最少購買數量為1", eMessageUIType.Move);
            }
        }
        else
        {
            this.PurchaseAmount += addValue;
            if (this.OwnAmount + this.PurchaseAmount > this.MaxAmount)
            {
                UIStation.Class<MessageUI>().MessageShow("持有數量已達上限", eMessageUIType.Move);
            }
            if (this.PurchaseAmount > 100)
            {
                UIStation.Class<MessageUI>().MessageShow("單筆消費最高只能購買100個", eMessageUIType.Move);
            }
        }
        this.PurchaseAmount = Mathf.Clamp(this.PurchaseAmount, 1, 100);
    }

    /// <summary>
    /// Only item IDs 1, 2 and 3 are priced, through R_Pay keys 7, 8 and 9. Any other ID, or a key
    /// with no R_Pay row, yields 0.
    /// </summary>
    public ushort GetOnePrice()
    {
        int temp = 0;

        switch (this.ItemData.ID)
        {
            case 1:
                temp = 7;
                break;
            case 2:
                temp = 8;
                break;
            case 3:
                temp = 9;
                break;
        }

        R_Pay itemData;

        if (temp > 0 && TableData.GetData<R_Pay>(temp, out itemData))
        {
            return itemData.Price;
        }
        return 0;
    }

    public void RequestPurchase()
    {
        PlayerControl.CurrentControl.Send_DarenFight_PurchaseProp();
    }

    /// <summary>
    /// Result 0 switches to the result page. Codes 1 and 2 show notices for too few diamonds and
    /// for a full holding, and any other code appears inside a generic failure notice.
    /// </summary>
    public void PurchaseResult()
    {
        switch (this.Result)
        {
            case 0:
                this.ShowPurchaseResult();
                break;
            case 1:
                UIStation.Class<MessageUI>().MessageShow("鑽石不足", eMessageUIType.Move);
                break;
            case 2:
                UIStation.Class<MessageUI>().MessageShow("持有數量已達上限", eMessageUIType.Move);
                break;
            default:
                UIStation.Class<MessageUI>().MessageShow(string.Format("購買失敗：{0}", this.Result), eMessageUIType.Move);
                break;
        }
    }
}
