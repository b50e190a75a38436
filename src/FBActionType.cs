/// <summary>
/// Each member carries a StringValue attribute that links it to its own text.
/// </summary>
public enum FBActionType
{
	[StringValue("")]
	None,
	[StringValue("friendlistrandom")]
	RandomFriendList
}
