///遊戲伺服器
public class GameServerData
{
    public string ID;           //ID
    /// <summary>
    /// Login uses this address as its connection target unless its override IP is set.
    /// </summary>
    public string IP;           //連接IP
    public byte state;          //人數
}
