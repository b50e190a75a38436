/// <summary>
/// Height kinds valued 0 to 4, from Default to Reduce.
/// </summary>
public enum DamageInfoHeightKind
{
	Default,
	NormalAttack,
	Skill,
	Recovery,
	Reduce
}
