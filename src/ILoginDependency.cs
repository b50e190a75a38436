/// <summary>
/// Something the login screen waits for before it opens.
/// </summary>
public interface ILoginDependency
{
    bool IsLoginDataReady { get; }
}
