/// <summary>
/// Login result code of the server's 1-1 reply; CStr.LoginResult holds the text of each.
/// </summary>
public enum Result
{
    Success = 0,
    PasswordError = 1,
    CannotLogin = 2,
    LoggingIn = 3,
    Crowded = 4,
    DuplicateLogin = 5,
    AccountError = 6,
    IdleTooLong = 7,
    UpdateApp = 8,
    PersonalDataNotRegistered = 9,
    SpecialCharacter = 10,
}
