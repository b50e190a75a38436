/// <summary>
/// Row holding an ID, a byte number and four ushort values.
/// </summary>
public class R_SkillFormula
{
	public ushort ID;
	public byte Number;
	public ushort ValA;
	public ushort ValB;
	public ushort ValC;
	public ushort ValD;
}
