/// <summary>
/// Board shown by the ranking screen. None is the state before any tab is picked, so that
/// opening the screen switches to the FB board.
/// </summary>
public enum eRankType
{
    None = 0,
    FB,
    Answer,
    Level,
    Coin,
}
