/// <summary>
/// Buttons of the login screen: open the account form, and log in with the typed account.
/// </summary>
public enum SwitchButton
{
    UseAccountLogin,
    UserAccountLogin,
}
