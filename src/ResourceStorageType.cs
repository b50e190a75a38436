/// <summary>
/// Tag ResourceSystem passes with a request and gets back in its callback.
/// </summary>
public enum ResourceStorageType
{
    Animation = 0,
    Model = 1,
    Weapon = 2,
    LightParticle = 3,
}
