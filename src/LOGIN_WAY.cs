/// <summary>
/// How a login request was started; sent as the first byte of 1-1.
/// </summary>
public enum LOGIN_WAY : byte
{
    NORMAL = 0,
    RECONNECT = 1,
}
