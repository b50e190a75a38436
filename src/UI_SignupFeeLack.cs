/*
 * Shows the coin shortfall and diamond cost worked out by SignupFeeLack. Its confirm button either
 * marks diamonds to be spent or opens the shop, and it closes through SignupFeeLack.Close in both
 * cases. The cancel button closes without spending.
 */
using UnityEngine;

// =========================
// 金幣不足提示 UI
// =========================
public class UI_SignupFeeLack : UIControl
{
	private UILabel _coin;		//缺少的金幣
    private UILabel _diamond;	//需支付的鑽石

    private GameObject _SureBtn;//確認按鈕
	private UILabel _SureBtnText;//確認按鈕文字

    private GameObject _CancelBtn;//取消按鈕

	private SignupFeeLack _signupFeeLack;

	// prefab 建立
	protected override void Create()
	{
		// This is fetched first, since both button handlers below use it.
		_signupFeeLack = CommonObject<SignupFeeLack>.Object;

		var _refStation = GetComponent<PrefabControl>();
		var _parent = _refStation.CloneObject.transform;

		GetObject(_parent, "coin/L00", out _coin);
        GetObject(_parent, "diamond/L00", out _diamond);

        GetObject(_parent, "B01", out _SureBtn);
        GetObject(_parent, "B01/Label", out _SureBtnText);


        GetObject(_parent, "B02", out _CancelBtn);

		// Diamonds are checked again at click time. When they fall short, the shop opens and Close
		// runs without the spend flag, so OnUseDiamond is not invoked.
		UIEventListener.Get(_SureBtn).onClick				= delegate(GameObject obj) {

            if (PlayerControl.CurrentControl.PlayerData.Diamond >= _signupFeeLack.Diamond)
            {
				//使用鑽石
                _signupFeeLack.SetSpendDiamond();
            }
            else
            {
                UIStation.Class<ShopUI>().Show();
            }


			//關閉當前畫面
			_signupFeeLack.Close();
		};

        UIEventListener.Get(_CancelBtn).onClick             = delegate(GameObject obj) {
			_signupFeeLack.Close();
		};
	}

	/// <summary>
	/// Create fills no labels. The figures appear only when this runs, after ShowPrompt has
	/// computed them.
	/// </summary>
	public void UpdatePrompt()
	{
		_coin.text			= _signupFeeLack.LackCoin.ToString();
        _diamond.text         = _signupFeeLack.Diamond.ToString();

        //當鑽石足夠時，改成直接馬上兌換
        if (PlayerControl.CurrentControl.PlayerData.Diamond >= _signupFeeLack.Diamond)
        {
            _SureBtnText.text = "馬上來換";
        }
        else
        {
            _SureBtnText.text = "補充鑽石";
        } 
	}
}
