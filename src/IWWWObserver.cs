/// <summary>
/// Told by ResourceStation when a requested file has been read; tag is the one given with the
/// request.
/// </summary>
public interface IWWWObserver
{
    void Callback(DownloadingProcess process, int tag);
}
