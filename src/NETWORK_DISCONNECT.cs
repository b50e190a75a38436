/// <summary>
/// Reason byte of the server's 2-1 disconnect; each value also indexes CStr.NETWORK_BROKENMSG_001,
/// so the two must stay in the same order. BACK_SERVERLIST is only set by the client.
/// </summary>
public enum NETWORK_DISCONNECT : byte
{
    NONE = 0,
    NORMAL_EXIT = 1,
    RELOGIN = 2,
    LOCK_ACCOUNT = 3,
    LOGIN_PLAYER_MAX_NUM_FULL = 4,
    CLOSE_ICON = 5,
    CREATCHARACTEREXCEED = 6,
    NOTCBQUALIFER = 7,
    BACK_SERVERLIST = 8,
}
