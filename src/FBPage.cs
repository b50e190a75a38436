/// <summary>
/// Page cursor holding only the next-page link of a paged list.
/// </summary>
public class FBPage
{
    public string next;
}
