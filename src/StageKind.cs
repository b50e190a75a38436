/// <summary>
/// Kind of a stage, cast from R_Stage.Kind.
/// </summary>
public enum StageKind
{
    Normal = 0,
    Daren = 1,
    Traffic = 2,
    Live = 3,
}
