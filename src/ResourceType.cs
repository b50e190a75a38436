/// <summary>
/// Kind of a file asked of ResourceStation.
/// </summary>
public enum ResourceType
{
    FILE,
    Sound,
    NoitfyData,
    Character,
    Weapon,
    Animation,
    Particle,
}
