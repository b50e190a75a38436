// Stand-in for the Kogarasi WebView plug-in: WebViewBehavior keeps the page address and visibility it is given but shows nothing and loads nothing, so no callback is called.
using System;

namespace Kogarasi.WebView
{
	public interface IWebViewCallback
	{
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
		void onClose();
	}

	public class WebViewBehavior : UnityEngine.MonoBehaviour
	{
		string _url;
		bool _visible;
		IWebViewCallback _callback;

		public void SetVisibility(bool visible)
		{
			_visible = visible;
		}

		public void setCallback(IWebViewCallback callback)
		{
			_callback = callback;
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
		}

		public void LoadURL(string url)
		{
			_url = url;
		}

		/// <summary>True for an absolute http or https address.</summary>
		public bool CanOpenURL(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}
	}
}
