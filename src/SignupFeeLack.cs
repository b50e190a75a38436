/*
 * Works out how many diamonds would cover a signup fee the player cannot pay in coins, and opens
 * the shortfall UI. The UI reads LackCoin and Diamond. Its confirm button may call SetSpendDiamond
 * before Close, and Close then runs the OnUseDiamond callback once.
 */
using System;
using UnityEngine;

public class SignupFeeLack
{
    public ulong CoinFee;               //（輸入參數）報名費
    private ulong _lackCoin;            //缺少金幣
    private ulong _useDiamond;          //使用鑽石

     public bool _isSpendDiamond;//是否要花鑽石來支付報名費

    private SignupFeeLackUI _SignupFeeLackUI;

    public Action OnUseDiamond;

    #region 提供外面需求的屬性

    public ulong LackCoin
    {
        get { return _lackCoin; }
    }
    public ulong Diamond
    {
        get { return _useDiamond; }
    }

    /// <summary>
    /// 報名費不足時，是否使用鑽石支付
    /// </summary>
    public bool IsSpendDiamond
    {
        get { return _isSpendDiamond; }
    }
    #endregion

    /// <summary>
    /// 顯示鑽石支付報名費頁面
    /// </summary>
    /// <returns>
    /// false - 金幣足夠，不須鑽石補足資訊。    
    /// true - 顯示目前需支付鑽石資訊
    ///</returns>      
    public bool ShowPrompt()
    {
        // These are reset on every call, so figures from an earlier shortfall don't remain when
        // coins are now enough.
        _lackCoin   = 0;
        _useDiamond = 0;
        _isSpendDiamond = false;

        //金幣足夠
        if (PlayerControl.CurrentControl.PlayerData.Coin >= CoinFee)
        {
          return false;
        }
        
        // The coin check above guarantees this ulong subtraction cannot wrap.
        _lackCoin = CoinFee - PlayerControl.CurrentControl.PlayerData.Coin;

        // Division rounds down and the remainder check rounds up. For example, fee 5000 with 1000
        // coins gives a lack of 4000, and 4000 / 1680 = 2 with 640 left over, so 3 diamonds are
        // needed.
        _useDiamond = _lackCoin / 1680;              //需用多少鑽石補足 //1680金幣=1鑽石

        if (_lackCoin % 1680 != 0)
        {
            _useDiamond++;                      //無條件進位
        }

        //打開UI
        if (!_SignupFeeLackUI)
        {
            _SignupFeeLackUI = UIStation.Class<SignupFeeLackUI>();
        }

        _SignupFeeLackUI.Show();

        return true;
    }

    public void Close()
    {
        if (_SignupFeeLackUI)
        {
            _SignupFeeLackUI.Hide();
        }

        // The callback fires only if SetSpendDiamond ran after ShowPrompt. The flag is cleared
        // afterwards, so a later Close does not pay again.
        if(_isSpendDiamond && OnUseDiamond != null)
        {
            OnUseDiamond();       //如果要在關閉後接方法，則用  類別名.OnUseDiamond = 方法名; 表示
        }

        _isSpendDiamond = false;
    }

    public void SetSpendDiamond()
    {
        _isSpendDiamond = true;
    }
}
