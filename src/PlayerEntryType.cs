/// <summary>
/// Entry the player picks after login, sent in 1-9: 0 萬萬沒想到 (the live chamber), 1 女王的教室.
/// </summary>
public enum PlayerEntryType : byte
{
    WanWan = 0,
    Classroom = 1,
}
