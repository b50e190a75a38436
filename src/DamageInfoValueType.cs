/// <summary>
/// Selects how a damage value is shown: Split (0) or Remain (1).
/// </summary>
public enum DamageInfoValueType
{
	Split,
	Remain
}
