// Stand-in for the Facebook SDK's global FB class and FBResult. A global FB hides Facebook.Unity.FB in files that import Facebook.Unity, so this one class carries both the old calls (UserId, AccessToken, Logout) and the Facebook.Unity calls. It signs in one fixed test user and answers from that user's local data; it never calls the network.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using Facebook.Unity;

public static class FB
{
	const string TestUserId = "100000000000001";
	const string TestUserName = "測試玩家";
	const string TestToken = "TEST_ACCESS_TOKEN_100000000000001";

	static int _lastObjectId;

	public static bool IsLoggedIn
	{
		get { return Facebook.Unity.AccessToken.CurrentAccessToken != null; }
	}

	public static string UserId
	{
		get { return IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : string.Empty; }
	}

	public static string AccessToken
	{
		get { return IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.TokenString : string.Empty; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
	{
		Facebook.Unity.AccessToken.CurrentAccessToken = new Facebook.Unity.AccessToken(TestToken, TestUserId);
		Dictionary<string, object> raw = new Dictionary<string, object>();
		raw["user_id"] = TestUserId;
		raw["access_token"] = TestToken;
		raw["granted_permissions"] = permissions == null ? new List<string>() : new List<string>(permissions);
		Deliver(callback, FacebookResult.Success(ToJson(raw)));
	}

	public static void Logout()
	{
		LogOut();
	}

	public static void LogOut()
	{
		Facebook.Unity.AccessToken.CurrentAccessToken = null;
	}

	/// <summary>Answers "me" (the fields id and name) and "me/friends" (the test user has no friends); any other path is an error.</summary>
	public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
	{
		if (!IsLoggedIn)
		{
			Deliver(callback, FacebookResult.Failure("尚未登入 Facebook"));
			return;
		}

		string path = query ?? string.Empty;
		string fields = null;
		int q = path.IndexOf('?');
		if (q >= 0)
		{
			foreach (string pair in path.Substring(q + 1).Split('&'))
			{
				if (pair.StartsWith("fields="))
					fields = Uri.UnescapeDataString(pair.Substring(7));
			}
			path = path.Substring(0, q);
		}
		if (formData != null && formData.ContainsKey("fields"))
			fields = formData["fields"];
		path = path.Trim('/');

		Dictionary<string, object> raw = new Dictionary<string, object>();
		if (path == "me")
		{
			List<string> wanted = new List<string>(string.IsNullOrEmpty(fields) ? new[] { "id", "name" } : fields.Split(','));
			if (wanted.Contains("id"))
				raw["id"] = UserId;
			if (wanted.Contains("name"))
				raw["name"] = TestUserName;
		}
		else if (path == "me/friends")
		{
			raw["data"] = new List<object>();
		}
		else
		{
			Deliver(callback, FacebookResult.Failure("不支援的查詢：" + query));
			return;
		}
		Deliver(callback, FacebookResult.Success(ToJson(raw)));
	}

	public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
	{
		if (!IsLoggedIn)
		{
			Deliver(callback, FacebookResult.Failure("尚未登入 Facebook"));
			return;
		}
		Dictionary<string, object> raw = new Dictionary<string, object>();
		raw["postId"] = string.Format("{0}_{1}", UserId, ++_lastObjectId);
		Deliver(callback, FacebookResult.Success(ToJson(raw)));
	}

	/// <summary>The friend picker of the test user offers nobody, so a request without recipients comes back with an empty "to" list.</summary>
	public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
	{
		if (!IsLoggedIn)
		{
			Deliver(callback, FacebookResult.Failure("尚未登入 Facebook"));
			return;
		}
		Dictionary<string, object> raw = new Dictionary<string, object>();
		raw["request"] = string.Format("{0}_{1}", UserId, ++_lastObjectId);
		raw["to"] = to == null ? new List<string>() : new List<string>(to);
		Deliver(callback, FacebookResult.Success(ToJson(raw)));
	}

	static void Deliver<T>(FacebookDelegate<T> callback, FacebookResult result) where T : IResult
	{
		if (callback != null)
			callback((T)(IResult)result);
	}

	static string ToJson(Dictionary<string, object> value)
	{
		return JsonSerializer.Serialize(value, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
	}
}

/// <summary>A result of the old SDK's calls.</summary>
public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}
