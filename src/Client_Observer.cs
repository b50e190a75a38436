/// <summary>
/// 全域觀察者清單
/// </summary>
public enum ClientObserver//清單完整須新增於 ClientObserver.cs 檔最底下
{
    /// <summary>
    /// INIT_ID is 3, and the members after it run from 4 to 21 with no gaps.
    /// </summary>
    INIT_ID = 3,

    //文字資訊
    PlayerTeamLv = 4,
    PlayerExp = 5,
    PlayerStamina = 6,
    PlayerEnergy = 7,
    PlayerDiamond = 8,
    PlayerGold = 9,
    SuperStar = 10,
    HighRankCards = 11,
    GeneralCards = 12,
    FriendPoint = 13,
    UnreadMaill = 14,
    BaseballCap = 15,
    HighLadderFreeTime = 16,
    FriendlyContestFreeTime = 17,

    //資料更新型
    GetRewardEvent = 18,
    LeagueInfoEvent = 19,

    //救援事件
    LeagueCanGetRewardEvent = 20,

    //伺服器踢下線
    ServerSignUpdateEvent = 21,

}

/// <summary>
/// Numbered from 1, so zero or a default ClientState matches no named state.
/// </summary>
public enum ClientState
{
    ClientCreateTask = 1,
    Init = 2,
    Starting = 3,
    ConnectNone = 4,
    Connecting = 5,
    Login = 6,
    CreateCharacter = 7,

    Entered = 8,
}
