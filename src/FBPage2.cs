/// <summary>
/// Page cursor carrying both previous and next page links of a paged list.
/// </summary>
public class FBPage2
{
    public string previous;
    public string next;
}
