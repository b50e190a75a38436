/// <summary>
/// Where a title particle effect is shown, which decides its placement (ParticleManager).
/// </summary>
public enum eParticlePos
{
    Null,
    TitleName,
    Ranking,
}
