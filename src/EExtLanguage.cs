/// <summary>
/// Byte-sized text encoding choice: ASCII is 0 and UTF8 is 1.
/// </summary>
public enum EExtLanguage : byte
{
    ASCII,
    UTF8,
}
