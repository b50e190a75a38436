/// <summary>
/// Plain state holder: two flags, an active page and selection options.
/// </summary>
public class HasTicket
{
    public bool IsEnterDorrTicket = false;
    public UI_003.ActivePageEnum _activePage;
    public SelectOptions _SelectOptions;
    public bool IsSelectFlag = false;
}
