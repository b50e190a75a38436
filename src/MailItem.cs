/*
 * Shows one mail entry and lets the player claim its reward. Init must run first to find the child
 * widgets and hook the claim button. SetData then fills the texts from the mail table and sets the
 * coin and diamond amounts. The claim handler checks those amounts against the player's caps
 * before it sends the accept request with this mail's ID.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
  public uint m_MailID;
  public Transform m_NewTrans;
  public Transform m_CoinTrans;
  public Transform m_DiamondTrans;
  public UILabel m_TitleLabel;
  public UILabel m_ContentLabel;
  public UILabel m_TimeLabel;
  public uint m_DiamondNum;
  public uint m_CoinNum;

  private void Start()
  {
  }

  public void Init()
  {
    this.m_NewTrans = this.FindChild("new");
    this.m_CoinTrans = this.FindChild("coin");
    this.m_DiamondTrans = this.FindChild("diamond");
    this.m_TitleLabel = this.FindChild("L01").GetComponent<UILabel>();
    this.m_ContentLabel = this.FindChild("L02").GetComponent<UILabel>();
    this.m_TimeLabel = this.FindChild("L03").GetComponent<UILabel>();
    UIEventListener.Get(this.FindChild("B01").gameObject).onClick = new UIEventListener.VoidDelegate(this.AcceptMailBtnEvent);
    this.m_DiamondNum = 0U;
    this.m_CoinNum = 0U;
  }

  public void SetData(MailData iMailData)
  {
    string format = "yyyy/MM/dd HH:mm:ss";
    R_MailMsg data = TableData.GetData<R_MailMsg>((int) iMailData.m_MailTypeID, true);
    this.m_MailID = iMailData.m_MailID;
    this.m_TitleLabel.text = data.Title;
    this.m_ContentLabel.text = data.Content;
    this.m_TimeLabel.text = iMailData.m_Time.ToString(format);
    // Both reward icons and amounts are reset first, so nothing from a previously shown mail
    // remains; a reward type other than diamond or gold changes neither.
    this.m_CoinTrans.gameObject.SetActive(false);
    this.m_DiamondTrans.gameObject.SetActive(false);
    this.m_DiamondNum = 0U;
    this.m_CoinNum = 0U;
    for (int index = 0; index < data.MailBonus.Length; ++index)
    {
      switch ((MailRewardType) data.MailBonus[index].RewardType)
      {
        case MailRewardType.Diamond:
          this.m_DiamondTrans.gameObject.SetActive(true);
          // A later bonus of the same type replaces the earlier amount rather than adding to it.
          this.m_DiamondNum = data.MailBonus[index].Amount;
          break;
        case MailRewardType.Gold:
          this.m_CoinTrans.gameObject.SetActive(true);
          this.m_CoinNum = data.MailBonus[index].Amount;
          break;
      }
    }
  }

  private void Update()
  {
  }

  public void AcceptMailBtnEvent(GameObject iObj)
  {
    bool isOverCoinMax = PlayerControl.CurrentControl.PlayerData.IsOverCoinMax(this.m_CoinNum);
    bool flag = PlayerControl.CurrentControl.PlayerData.IsOverDiamondMax(this.m_DiamondNum);
    // Each cap check gets this mail's amount; if either would be exceeded the claim is refused
    // with an error message naming which.
    if (isOverCoinMax && flag)
    {
      UIStation.Class<MailBoxUI>().m_MailBoxScript.ShowErrorMsg("鑽石與金幣已達上限");
    }
    else if (isOverCoinMax)
    {
      UIStation.Class<MailBoxUI>().m_MailBoxScript.ShowErrorMsg("金幣已達上限");
    }
    else if (flag)
    {
      UIStation.Class<MailBoxUI>().m_MailBoxScript.ShowErrorMsg("鑽石已達上限");
    }
    else
    {
      // The selected mail ID is stored on the mailbox UI before the request is sent.
      UIStation.Class<MailBoxUI>().m_NowSelectMailID = this.m_MailID;
      PlayerControl.CurrentControl.Send_DragonAcceptMail(this.m_MailID);
    }
  }
}
