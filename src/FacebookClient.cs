/*
 * Wraps the Facebook Unity SDK behind static members. Init starts the SDK, which the other FB
 * calls rely on. Each request method starts a coroutine on App.Behaviour that makes one SDK call
 * and yields every frame until the SDK callback sets a local isDone flag; only then does it run
 * the caller's Action. Results go through handleResult for logging and then into shared static
 * state: FacebookFriendList and FriendDict for friends, and _userName plus a PlayerPrefs copy for
 * the profile name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class FacebookClient
{
    const string Facebook_APP_ID = "YOUR_FACEBOOK_APP_ID"; //Facebook的appID

    const int MajorVersion = 2;
    const int MinorVersion = 5;

    /// <summary>
    /// Set only by FacebookProfileCallback; while it is empty, UserName falls back to the
    /// PlayerPrefs copy.
    /// </summary>
    static string _userName;

    /// <summary>
    /// Reset to null when each friends request starts, then set from the parsed response.
    /// </summary>
    public static FBFriends FacebookFriendList = null;
    /// <summary>
    /// Keyed by Facebook id. It is replaced with a new dictionary instead of being edited, so code
    /// holding the old reference keeps the previous snapshot.
    /// </summary>
    public static Dictionary<string, FBFriend> FriendDict = new Dictionary<string, FBFriend>();

    public FacebookClient() {

    }

    /// <summary>
    /// Both delegates only log, and nothing here waits for FB.Init to complete, so callers cannot
    /// learn from this method when the SDK is ready.
    /// </summary>
    public static void Init() {
        InitDelegate callback = () =>
        {
            Debug.Log("FB.Init completed.");
        };

        HideUnityDelegate onHideUnityCallBack = isGameShown =>
        {
            Debug.Log("Is game showing? " + isGameShown);
        };

        FB.Init(callback, onHideUnityCallBack);
    }

    //=============================================
    //  登入FB
    //=============================================
    public static void Login(Action callback) {
        App.Behaviour.StartCoroutine(CallFB_Login(callback));
    }

    /// <summary>
    /// When a session already exists, the login dialog is skipped and the callback runs at once.
    /// The callback also runs after a failed or cancelled login, so callers must check IsLoggedIn
    /// themselves.
    /// </summary>
    static IEnumerator CallFB_Login(Action callback) {
        if (!IsLoggedIn)
        {
            //權限到FB Developer>Dashbourd>上方選單>App Review> +Add More
            string[] permissions = new string[] { "public_profile", "email", "user_friends" };

            Boolean isDone = false;
            FB.LogInWithReadPermissions(permissions, (ILoginResult result) =>
            {
                handleResult(result);
                isDone = true;
            });

            while (!isDone)
            {
                yield return null;
            }
        }

        if (callback != null)
            callback(); 
    }

    /// <summary>
    /// Reports a null result, a set Error or an empty RawResult through CommonFunction.DebugError.
    /// It changes no state, so each caller parses the result itself.
    /// </summary>
    static void handleResult(IResult result)
    {
        string msg;

        if (result == null)
        {
            msg = "Null Response\n";
            CommonFunction.DebugError(msg);
            return;
        }

        // Error is checked before RawResult, so a result that carries both is reported as an
        // error.
        if (!string.IsNullOrEmpty(result.Error)) {
            msg = "Error Response:\n" + result.Error;
            CommonFunction.DebugError(msg);
        } else if (!string.IsNullOrEmpty(result.RawResult)) {
            msg = "Success Response:\n" + result.RawResult;
        } else {
            msg = "Empty Response\n";
            CommonFunction.DebugError(msg);
        }
    }

    //=============================================
    //  登出FB
    //=============================================
    public static void Logout() {
        FB.LogOut();
    }

    //=============================================
    //  登入狀態
    //=============================================
    public static bool IsLoggedIn {
        get { return FB.IsLoggedIn; }
    }

    //=============================================
    //  用戶ID
    //=============================================
    public static string UserId {
        get {
            // Returns an empty string rather than null when there is no token, as AccessToken
            // does, so callers can test it with string.IsNullOrEmpty.
            return (Facebook.Unity.AccessToken.CurrentAccessToken == null ) ? String.Empty : Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        }
    }

    //=============================================
    //  Token
    //=============================================
    public static string AccessToken {
        get {
            return (Facebook.Unity.AccessToken.CurrentAccessToken == null ) ? String.Empty : Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    //=============================================
    //  姓名
    //=============================================
    public static string UserName {
        get {
            // Until a profile request sets _userName in this session, a logged-in user's name is
            // read from PlayerPrefs, e.g. id 123 reads key FB_USER_NAME_123, which
            // FacebookProfileCallback writes.
            if (string.IsNullOrEmpty(_userName) && !string.IsNullOrEmpty(UserId) && IsLoggedIn) {
                return PlayerPrefs.GetString(string.Format("FB_USER_NAME_{0}", UserId), string.Empty);
            }
            return _userName ?? string.Empty;
        }
    }

    //=============================================
    //  取得好友清單
    //=============================================
    public static void RequestGetFriends(Action callback) {
        App.Behaviour.StartCoroutine(CallFB_GetFriends(callback));
    }

    static IEnumerator CallFB_GetFriends(Action callback) {
        // Cleared first so FriendListInfo reads empty while the request is running; FriendDict
        // keeps its old contents until the response is parsed.
        FacebookFriendList = null;
        Dictionary<string, string> parameters = new Dictionary<string, string> { { "fields", "name,picture" } };

        Boolean isDone = false;
        FacebookDelegate<IGraphResult> friendCallback = delegate(IGraphResult result)
        {
            handleResult(result);
            // Runs even when handleResult has reported an error, because
            // ConvertJSONToFriendDataList does its own null and error checks.
            ConvertJSONToFriendDataList(result);  

            isDone = true;
        };

        FB.API("me/friends", HttpMethod.GET, friendCallback, parameters);

        while (!isDone)
        {
            yield return null;
        }

        if (callback != null)
            callback();
    }

    //=============================================
    //  分享貼文
    //=============================================
    public static void Feed(string link, string title, string description, string picture, FacebookDelegate<IShareResult> callback) {
        App.Behaviour.StartCoroutine(CallFB_SahreLink(link, title, description, picture, callback));
    }

    /// <summary>
    /// Yields one frame and then calls FB.ShareLink. Unlike the other coroutines it does not wait
    /// for the result. link and picture must parse as absolute URIs, or the Uri constructor throws
    /// before anything is shared.
    /// </summary>
    static IEnumerator CallFB_SahreLink(string link, string title, string description, string picture, FacebookDelegate<IShareResult> callback) {
		yield return null;

        //分享後執行
        FacebookDelegate<IShareResult> feedCallback = new FacebookDelegate<IShareResult>(handleResult);
        // Combined delegates run in order, so handleResult logs before the caller's callback runs;
        // when callback is null, only handleResult remains.
        feedCallback += callback;

        FB.ShareLink(
            new Uri(link),
            title,
            description,
            new Uri(picture),
            feedCallback);
    }

    static void ConvertJSONToFriendDataList(IGraphResult result)
    {
        if ( result == null )
            return;

        if (result.Error != null) {
            Debug.LogError(result.Error);
            return;
        }

        // LitJson maps the Graph response onto FBFriends, whose data array holds one entry per
        // friend.
        FacebookFriendList = LitJson.JsonMapper.ToObject<FBFriends>(result.RawResult);
        if (FacebookFriendList == null) {
            FriendDict = new Dictionary<string, FBFriend>();
            return;
        }

        // Sized to the friend count. Add throws on a repeated id, which would leave FriendDict
        // partly filled while FacebookFriendList is already set.
        FriendDict = new Dictionary<string, FBFriend>(FacebookFriendList.data.Length);
        foreach (FBFriend f in FacebookFriendList.data)
        {
            FriendDict.Add(f.id, f);
        }
    }

    /// <summary>
    /// Finds only friends loaded by the last RequestGetFriends. A null or empty id and an unknown
    /// id both return null, since TryGetValue leaves the out value null on a miss.
    /// </summary>
    public static FBFriend SearchFriend(string fbID) {
        if (string.IsNullOrEmpty(fbID))
            return null;

        FBFriend otherFriend;
        FriendDict.TryGetValue(fbID, out otherFriend);
        return otherFriend;
    }

    /// <summary>
    /// An instance property, unlike the rest of the class. It appends one block per friend, each
    /// starting with a newline, so two friends give two id/name blocks.
    /// </summary>
    public string FriendListInfo
    {
        get
        {
            if (FacebookFriendList != null)
            {
                string friendsInfo = string.Empty;
                for (int i = 0; i < FacebookFriendList.data.Length; i++)
                {
                    friendsInfo += string.Format("\nid: {0}\nname: {1}\n", FacebookFriendList.data[i].id, FacebookFriendList.data[i].name);
                }
                return friendsInfo;
            }
            else
                return string.Empty;
        }
    }

    //=============================================
    //  取得個人資料
    //=============================================
    public static void RequestGetProfile(Action callback) {
        App.Behaviour.StartCoroutine(CallFB_GetProfile(callback));
    }

    /// <summary>
    /// Uses the same polling pattern as the friends request, but the field list goes in the path
    /// instead of a parameter dictionary.
    /// </summary>
    public static IEnumerator CallFB_GetProfile(Action callback) {
        Boolean isDone = false;
        FacebookDelegate<IGraphResult> apiCallback = delegate(IGraphResult result)
        {
            handleResult(result);
            FacebookProfileCallback(result);

            isDone = true;
        };
        FB.API("me?fields=id,name,picture", HttpMethod.GET, apiCallback);

        while (!isDone)
        {
            yield return null;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// In the error and not-logged-in branches _userName keeps whatever value it already had, and
    /// the save at the end still runs on that value.
    /// </summary>
    static void FacebookProfileCallback(IGraphResult result) {
        if (result.Error != null) {
            Debug.LogError(result.Error);
        } else if (!IsLoggedIn) {
            Debug.LogError("尚未登入FB");
        } else {
            LitJson.JsonData jsonFacebookProfile = null;
            _userName = null;
            try {
                // Any exception from parsing the JSON or reading name is caught and logged,
                // leaving _userName null so nothing is saved.
                jsonFacebookProfile = LitJson.JsonMapper.ToObject(result.RawResult);
                _userName = (string)jsonFacebookProfile["name"];
            } catch (Exception e) {
                Debug.LogError(e.Message);
            }

            if ( jsonFacebookProfile != null && string.IsNullOrEmpty(_userName))
                Debug.LogError("無法獲取FB姓名");
        }
        
        // 儲存FB名稱，避免下次登入旗標尚未改變時無法取得FB名稱
        if (!string.IsNullOrEmpty(_userName)) {
            // Keyed by UserId, the same key UserName reads back on a later run before a new
            // profile request completes.
            PlayerPrefs.SetString(string.Format("FB_USER_NAME_{0}", UserId), _userName);
        }
    }

    //=============================================
    //  邀請好友
    //=============================================
    public static void InviteFriends() {
        App.Behaviour.StartCoroutine(CallFB_InviteFriends());
    }

    /// <summary>
    /// Works in two steps. The first AppRequest has no recipients; the ids it returns are read from
    /// the to array of FBSelectFriends. If there are none, the coroutine ends; otherwise a second
    /// request goes to exactly those ids, and only that result is logged.
    /// </summary>
    static IEnumerator CallFB_InviteFriends() {
        System.Boolean isDone = false;
        IAppRequestResult doneResult = null;
        FacebookDelegate<IAppRequestResult> callback = delegate (Facebook.Unity.IAppRequestResult result)
        {
            doneResult = result;
            isDone = true;
        };            
        FB.AppRequest("一起來玩女王教室", null, null, null, null, "", "", callback);

        while (!isDone)
        {
            yield return null;
        }

        FBSelectFriends selectFriends = LitJson.JsonMapper.ToObject<FBSelectFriends>(doneResult.RawResult);
        if (selectFriends == null || selectFriends.to == null || selectFriends.to.Length <= 0)
            yield break;

        // The flags are reset and the delegate replaced so that the first result cannot end the
        // second wait.
        isDone = false;
        doneResult = null;
        callback = delegate (Facebook.Unity.IAppRequestResult result)
        {
            handleResult(result);
            doneResult = result;
            isDone = true;
        };
        FB.AppRequest("一起來玩女王教室", selectFriends.to, null, null, null, "", "", callback);

        while (!isDone)
        {
            yield return null;
        }
    }
}
