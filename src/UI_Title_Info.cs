/*
 * Keeps the title bar in step with the current player's name, level, coins, diamonds and
 * experience. Refresh updates all of these except the name. The plus buttons open the coin
 * exchange or the shop and hide the main menu effects. A repeating timer cycles bulletin entries
 * into the shared marquee.
 */
using UnityEngine;

public class UI_Title_Info : UIControl
{
    private const float RunMarqueeTime = 30f;

    private GameObject m_UIObj;
    private UIButton m_Btn_CoinPlus;
    private UIButton m_Btn_DiamondPlus;
    private UILabel m_Label_Name;
    private UILabel m_Label_LV;
    private UISprite m_Sprite_Foreground;
    private UILabel m_Label_Exp;
    private UILabel m_Label_Diamond;
    private UILabel m_Label_Coin;

    /// <summary>
    /// Bulletin row ids alternate between 8 and 9. RunMarquee wraps the id back to 8 after 9.
    /// </summary>
    private ushort m_RunMarqueeID = 8;
    public string m_Name
    {
        set
        {
            m_Label_Name.text = value;
        }
    }
    public int m_LV
    {
        set
        {
            m_Label_LV.text = value.ToString();
        }
    }
    public int m_Exp
    {
        set
        {
            m_Label_Exp.text = value.ToString() + "%";
            // ExpPercent is read as 0 to 100 and scaled to a 0 to 1 fill. For example, 45 shows
            // "45%" and fills 0.45.
            m_Sprite_Foreground.fillAmount = value / 100f;
        }
    }
    public uint m_Diamond
    {
        set
        {
            m_Label_Diamond.text = value.ToString();
        }
    }
    public ulong m_Coin
    {
        set
        {
            // Amounts below one million show exactly. Larger amounts show whole thousands,
            // truncated, so 1,234,567 displays as "1234K".
            if (value / 1000000 == 0)
            {
                m_Label_Coin.text = value.ToString();
            }
            else
            {
                m_Label_Coin.text = value / 1000 + "K";
            }
        }
    }

    protected override void Create()
    {
        m_UIObj = transform.FindChild("UI_Title_Info(Clone)").gameObject;

        m_Label_Name = m_UIObj.GetComponent<UILabel>("G00/name");
        m_Label_LV = m_UIObj.GetComponent<UILabel>("G00/L_lv");
        m_Label_Exp = m_UIObj.GetComponent<UILabel>("G00/Progress Bar/L01");
        m_Label_Diamond = m_UIObj.GetComponent<UILabel>("G00/diamond/L01");
        m_Label_Coin = m_UIObj.GetComponent<UILabel>("G00/coin/L01");
        m_Sprite_Foreground = m_UIObj.GetComponent<UISprite>("G00/Progress Bar/Foreground");
        m_Btn_CoinPlus = m_UIObj.RegisterBtn("G00/coin/BTN_+", OnCoinBtnClick);
        m_Btn_DiamondPlus = m_UIObj.RegisterBtn("G00/diamond/BTN_+", OnDiamondBtnClick);

        // The name is set only here, because Refresh does not update it.
        m_Name = PlayerControl.CurrentControl.PlayerData.Name;
        Refresh();

        // The first marquee runs immediately, then every RunMarqueeTime seconds, while this
        // component stays enabled.
        InvokeRepeating("RunMarquee", 0f, RunMarqueeTime);
    }

    private void OnCoinBtnClick(GameObject iObj)
    {
        UIStation.Class<ChangeCoinUI>().Show();

        if (UIStation.Exist<MainMenuUI>())
        {
			UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(false); //隱藏關卡特效
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(false); //隱藏關卡特效2
        }
    }

    private void OnDiamondBtnClick(GameObject iObj)
    {
        UIStation.Class<ShopUI>().Show();

        if (UIStation.Exist<MainMenuUI>())
        {
			UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect_Su(false); //隱藏關卡特效
            UIStation.Class<MainMenuUI>().m_UI.SetActive_Effect(false); //隱藏關卡特效2
        }
    }

    /// <summary>
    /// Public so other screens can redraw the bar after PlayerData changes.
    /// </summary>
    public void Refresh()
    {
        m_LV = PlayerControl.CurrentControl.PlayerData.Lv;
        m_Coin = PlayerControl.CurrentControl.PlayerData.Coin;
        m_Diamond = PlayerControl.CurrentControl.PlayerData.Diamond;
        m_Exp = PlayerControl.CurrentControl.PlayerData.ExpPercent;
    }

    private void RunMarquee()
    {
        // This assumes rows 8 and 9 exist, since Content is read without a null check.
        string _Str = TableData.GetData<R_GKBulletin>(m_RunMarqueeID).Content;

        UIStation.Class<CommonUI>().DoMarquee(_Str);
        m_RunMarqueeID++;
        if (m_RunMarqueeID > 9)
        {
            m_RunMarqueeID = 8;
        }
    }
}
