/// <summary>
/// Json path: data
/// </summary>
public class FBFriend
{
    /// <summary>
    /// Json path: data.name
    /// </summary>
    public string name;

    /// <summary>
    /// Json path: data.id
    /// </summary>
    public string id;

    /// <summary>
    /// Json path: data.stage
    /// </summary>
    public ushort stage;

	/// <summary>
    /// Json path: data.picture
    /// </summary>
	public FBPictire picture;

}

/// <summary>
/// Json path: data.picture.
/// </summary>
public class FBPictire
{
	/// <summary>
    /// Json path: data.picture.data
    /// </summary>
	public PictireData data { get; set; }
}

/// <summary>
/// Json path: data.picture.data.
/// </summary>
public class PictireData
{
	/// <summary>
    /// Json path: data.picture.data.url
    /// </summary>
	public string url { get; set; }

	/// <summary>
    /// Json path: data.picture.data.is_silhouette
    /// </summary>
	public bool is_silhouette { get; set; }

}

/// <summary>
/// Top-level shape of a friend list page: the entries plus the paging cursor for fetching more.
/// </summary>
public class FBFriends
{
    /// <summary>
    /// Json path: data
    /// </summary>
    public FBFriend[] data;

    /// <summary>
    /// Json path: paging
    /// </summary>
    public FBPage paging;
}
