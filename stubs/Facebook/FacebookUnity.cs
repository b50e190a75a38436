// Stand-in for the Facebook.Unity types of the Facebook SDK: the callback delegates, HttpMethod, AccessToken and the result interfaces.
using System;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}

	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		/// <summary>The token of the signed-in user, null when nobody is signed in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	internal sealed class FacebookResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		FacebookResult(string rawResult, string error)
		{
			RawResult = rawResult;
			Error = error;
		}

		public string Error { get; private set; }
		public string RawResult { get; private set; }

		public static FacebookResult Success(string rawResult)
		{
			return new FacebookResult(rawResult, null);
		}

		public static FacebookResult Failure(string error)
		{
			return new FacebookResult(string.Empty, error);
		}
	}
}
