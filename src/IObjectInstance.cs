/// <summary>
/// An object kept by ObjectInstance, told when it is registered and when it is dropped.
/// </summary>
public interface IObjectInstance
{
    void InitInstance();
    void UnloadInstance();
}
