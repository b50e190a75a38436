using UnityEngine;

/// <summary>
/// Options screen: on/off buttons for the background music (B01), the sound effects (B02) and the
/// word filter (B03), each showing its state on its label L01; B00 goes back to the lobby.
/// Changes apply at once and are saved to PlayerPrefs.
/// </summary>
public class UI_021 : UIControl
{
    private Transform m_RootTrans;

    private UILabel m_MusicLabel;
    private UILabel m_SoundLabel;
    private UILabel m_FilterLabel;

    protected override void Create()
    {
        this.m_RootTrans = this.FindChild("UI_021(Clone)");

        this.m_RootTrans.gameObject.RegisterBtn("B00", OnBackEvent);
        this.m_RootTrans.gameObject.RegisterBtn("B01", OnMusicEvent);
        this.m_RootTrans.gameObject.RegisterBtn("B02", OnSoundEvent);
        this.m_RootTrans.gameObject.RegisterBtn("B03", OnFilterEvent);

        this.m_MusicLabel = this.m_RootTrans.gameObject.GetComponent<UILabel>("B01/L01");
        this.m_SoundLabel = this.m_RootTrans.gameObject.GetComponent<UILabel>("B02/L01");
        this.m_FilterLabel = this.m_RootTrans.gameObject.GetComponent<UILabel>("B03/L01");

        Refresh();
    }

    private PlayerControl.OptionSetting Setting
    {
        get { return PlayerControl.CurrentControl.m_OptionSetting; }
    }

    private void Refresh()
    {
        this.m_MusicLabel.text = SwitchText(Setting.m_BGMSwitch);
        this.m_SoundLabel.text = SwitchText(Setting.m_SESwitch);
        this.m_FilterLabel.text = SwitchText(Setting.m_FilthySwitch);
    }

    private static string SwitchText(bool isOn)
    {
        return isOn ? "開" : "關";
    }

    public void OnMusicEvent(GameObject iObj)
    {
        AudioClipManager.Instance.SwitchMusic(!Setting.m_BGMSwitch);
        Save();
    }

    public void OnSoundEvent(GameObject iObj)
    {
        AudioClipManager.Instance.SwitchSoundEffect(!Setting.m_SESwitch);
        Save();
    }

    public void OnFilterEvent(GameObject iObj)
    {
        Setting.m_FilthySwitch = !Setting.m_FilthySwitch;
        Save();
    }

    private void Save()
    {
        Setting.SaveSetting();
        Refresh();
    }

    public void OnBackEvent(GameObject iObj)
    {
        UIStation.Class<OptionUI>().Hide();
        UIStation.Class<MainMenuUI>().Show();
    }
}
