/// <summary>
/// Kinds of loading overlay; a lower value has the higher priority when several are open.
/// </summary>
public enum LoadingKind
{
    Normal,
    ServerConnect,
    UpdateAndDownload,
    GameUI,
    ScreenMasked,
}
