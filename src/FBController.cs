using System;
using Facebook.Unity;

/// <summary>
/// The game's Facebook front: sign-in, the player's id and name, friends, invites and feeds. The
/// work is FacebookClient's; sign-in results go out through FacebookEventListener.
/// </summary>
public class FBController
{
    private static FBController _instance;

    public static FBController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FBController();
            }
            return _instance;
        }
    }

    private FBController()
    {
        FacebookClient.Init();
    }

    /// <summary> Facebook user id; empty when nobody is signed in. </summary>
    public string UserID
    {
        get { return FacebookClient.UserId ?? string.Empty; }
    }

    /// <summary> Facebook name; empty until known. </summary>
    public string UserName
    {
        get { return FacebookClient.UserName ?? string.Empty; }
    }

    public FBFriends FacebookFriendList
    {
        get { return FacebookClient.FacebookFriendList; }
    }

    public bool HasFriendList
    {
        get { return FacebookClient.FacebookFriendList != null; }
    }

    /// <summary>
    /// Signs in; sessionOpenedEvent follows on success, loginFailedEvent otherwise.
    /// </summary>
    public void Login()
    {
        FacebookClient.Login(() =>
        {
            if (FacebookClient.IsLoggedIn)
            {
                FacebookEventListener.OnSessionOpened();
            }
            else
            {
                FacebookEventListener.OnLoginFailed("Facebook 登入失敗");
            }
        });
    }

    /// <summary> Asks for the player's profile, then runs FacebookEventListener.ProfileCallback. </summary>
    public void RequestProfile()
    {
        FacebookClient.RequestGetProfile(FacebookEventListener.OnProfileReceived);
    }

    public void RequestFriendData()
    {
        FacebookClient.RequestGetFriends(null);
    }

    public FBFriend SearchFriend(string fbId)
    {
        return FacebookClient.SearchFriend(fbId);
    }

    public void InviteFriend()
    {
        if (!FacebookClient.IsLoggedIn)
        {
            CommonFunction.DebugMsg("尚未登入FB，無法邀請好友");
            return;
        }
        FacebookClient.InviteFriends();
    }

    /// <summary>
    /// Posts a link to the player's feed; callback gets the outcome. A link or picture that is not
    /// an absolute URL cannot be shared and is reported as an error at once.
    /// </summary>
    public void Feed(string link, string linkName, string linkCaption, string linkDescription, string picture, Action<FBResult> callback)
    {
        Uri uri;
        if (!Uri.TryCreate(link, UriKind.Absolute, out uri) || !Uri.TryCreate(picture, UriKind.Absolute, out uri))
        {
            CommonFunction.DebugError(string.Format("FB分享網址無效：{0} / {1}", link, picture));
            if (callback != null)
            {
                callback(new FBResult(string.Empty, "分享網址無效"));
            }
            return;
        }

        string description = string.IsNullOrEmpty(linkDescription) ? linkCaption : linkDescription;
        FacebookClient.Feed(link, linkName, description, picture, (IShareResult result) =>
        {
            if (callback != null)
            {
                callback(new FBResult(result.RawResult, result.Error));
            }
        });
    }
}
