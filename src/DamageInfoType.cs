/// <summary>
/// Separates normal-attack damage info (0) from skill damage info (1).
/// </summary>
public enum DamageInfoType
{
	NormalAttack,
	Skill
}
