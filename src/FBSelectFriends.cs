/// <summary>
/// Json reply of a Facebook app request: the ids of the friends the player picked.
/// </summary>
public class FBSelectFriends
{
    /// <summary>
    /// Json path: to
    /// </summary>
    public string[] to;
}
