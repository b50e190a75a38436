/*
 * Runs a dialog that exchanges diamonds for coins. Create must run first, since it assigns every
 * field the handlers use and hooks input edits to UpdateCoinNumLabel. The live preview and the
 * confirm handler both read the field through CheckInputNumber. Confirm checks the count against
 * the player's diamonds and the coin ceiling, then sends the request and hides the dialog; cancel
 * hides it and turns main-menu effects back on.
 */
using UnityEngine;

/// <summary>
/// Diamond-to-coin exchange dialog at 1680 coins per diamond.
/// </summary>
public class UI_024 : UIControl
{
    private const int ERROR_INPUT_CODE = -1;
    private const int MAX_DIAMOND_INPUT_NUM = 10000;
    private Transform m_RootTrans;

    private UILabel m_ChangeInfoLabel;

    private UILabel m_CoinNumLabel;
    private UIInput m_DiamondInput;

    private UIButton m_Confirm;
    private UIButton m_Cancel;

    protected override void Create()
    {
        // Every later lookup is relative to this child, so the prefab clone must carry exactly
        // this name.
        this.m_RootTrans = this.FindChild("UI_024(Clone)");

        this.m_ChangeInfoLabel = this.m_RootTrans.FindChild("L01").GetComponent<UILabel>();
        this.m_ChangeInfoLabel.text = string.Format("1顆鑽石可換{0}枚金幣", 1680.ToString());

        this.m_CoinNumLabel = this.m_RootTrans.FindChild("coin/L03").GetComponent<UILabel>();
        this.m_DiamondInput = this.m_RootTrans.FindChild("diamond/InputDiamond").GetComponent<UIInput>();
        EventDelegate.Add(this.m_DiamondInput.onChange, UpdateCoinNumLabel);

        this.m_Confirm = this.m_RootTrans.gameObject.RegisterBtn("B01", OnConfirmEvent);
        this.m_Cancel = this.m_RootTrans.gameObject.RegisterBtn("B02", OnCancelEvent);

    }

    public void OnConfirmEvent(GameObject iObj)
    {
        // The value returned is a diamond count, not coins; it is already capped at
        // MAX_DIAMOND_INPUT_NUM.
        int tempCoinNum = CheckInputNumber();

        // Unparsable text such as "12a" lands here; empty text does not, because CheckInputNumber
        // turns it into 0 first.
        if (tempCoinNum == ERROR_INPUT_CODE)
        {
            UIStation.Class<MessageUI>().MessageShow("數字格式有誤");
            return;
        }
       

        //確認有無足夠鑽石
        if (tempCoinNum > PlayerControl.CurrentControl.PlayerData.Diamond)
        {
            UIStation.Class<MessageUI>().MessageShow("鑽石數量不足");
            return;
        }
        //確認塞入的數值大於0
        if (tempCoinNum <= 0)
        {
            // Zero from empty input and negative entries such as "-5", which int.TryParse accepts,
            // are rejected here.
            UIStation.Class<MessageUI>().MessageShow("請輸入鑽石數量");
            return;
        }

        if (tempCoinNum > MAX_DIAMOND_INPUT_NUM)
        {
            UIStation.Class<MessageUI>().MessageShow(string.Format("最多兌換{0}鑽石", MAX_DIAMOND_INPUT_NUM));
            return;
        }


        //確認不會有目前金幣數量+兌換後金幣數量超過金幣數量上限的情況
        if ((PlayerControl.CurrentControl.PlayerData.Coin + (ulong)tempCoinNum * 1680) > 99999999999)
        {
            // The sum is computed in ulong so it cannot wrap; 10000 diamonds add 16,800,000 coins.
            UIStation.Class<MessageUI>().MessageShow("金幣超出上限");
            return;
        }


        // With the count capped at 10000 the product is at most 16,800,000, which fits in int.
        int wantCoinNum = tempCoinNum * 1680;
        // The diamond count and the expected coin total are both sent, and the dialog is hidden as
        // soon as this call returns.
        PlayerControl.CurrentControl.Send_Diamoond2Coin((uint)tempCoinNum,(uint)wantCoinNum );

        UIStation.Class<ChangeCoinUI>().Hide();
    }

    public void OnCancelEvent(GameObject iObj)
    {
        UIStation.Class<ChangeCoinUI>().Hide();
        // Main-menu effects are switched back on only when that UI exists.
        if (UIStation.Exist<MainMenuUI>())
        {
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(true);
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(true);
        }
    }



    public void UpdateCoinNumLabel()
    {
        int tempCoinNum = CheckInputNumber();

        if (tempCoinNum == ERROR_INPUT_CODE)
        {
            // Unparsable text shows 0 coins and leaves the field as typed.
            m_CoinNumLabel.text = string.Empty + 0;
            return;
        }

        if (tempCoinNum > MAX_DIAMOND_INPUT_NUM)
        {
            tempCoinNum = MAX_DIAMOND_INPUT_NUM;
        }

        // Writes the capped value back, so typing 20000 shows 10000 and 16800000 coins.
        m_DiamondInput.value = tempCoinNum.ToString();
        m_CoinNumLabel.text = (tempCoinNum * 1680).ToString();
    }

    /// <summary>
    /// Returns the parsed diamond count capped at 10000, or -1 if it does not parse. Empty input is
    /// first rewritten to "0".
    /// </summary>
    public int CheckInputNumber()
    {
        int result = 0;
        int temp = 0;
        if (m_DiamondInput.value.Length == 0)
        {
            m_DiamondInput.value = 0 + string.Empty;
        }

        if (int.TryParse(m_DiamondInput.value, out temp))
        {
            // For example, "25000" becomes 10000, while text too large for int, such as
            // "99999999999", fails TryParse and yields -1.
            if (temp > MAX_DIAMOND_INPUT_NUM)
            {
                temp = MAX_DIAMOND_INPUT_NUM;
            }
            result = temp;
        }
        else
        {
            result = ERROR_INPUT_CODE;
        }

        return result;
    }
}
