/// <summary>
/// Names background kinds; Fight is set to 2, so it equals SelectStage.
/// </summary>
public enum BackGroundType
{
    Default,
    Chamber,
    SelectStage,
    Fight = 2
}
