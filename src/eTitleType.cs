/// <summary>
/// R_TitleName.Kind: how a title is earned. Counted kinds compare a count with AchieveCount; any
/// other kind (0 included) is earned by the state sign NameFlag.
/// </summary>
public enum eTitleType : byte
{
    PlayGame = 1,               // 總戰數
    WinGameCount = 2,           // 勝利次數
    LoseGameCount = 3,          // 落敗次數
    ContinueRightInGame = 4,    // 連續答對，計數在 NumFlag
    ContinueErrorInGame = 5,    // 連續答錯，計數在 NumFlag
    PassStage = 6,              // 通過關卡，計數在 NumFlag
}
