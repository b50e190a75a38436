/*
 * Shows a web page in a WebViewBehavior added to this GameObject and reacts to its callbacks.
 * Opening a page destroys any earlier view and builds a new one. A load failure shows a popup and
 * hides the view, and a close from the page hides it. Both happen a frame later, through
 * coroutines.
 */
using Kogarasi.WebView;
using System;
using System.Collections;
using UnityEngine;

public class WebBrowser : MonoBehaviour, IWebViewCallback
{
	private WebViewBehavior _webView;

	public void OpenWebPage(string url)
	{
		DestroyObject();
		_webView = base.gameObject.AddComponent<WebViewBehavior>();
		if (_webView != null)
		{
			_webView.SetVisibility(visible: true);
			_webView.setCallback(this);
			_webView.SetMargins(0, 0, 0, 0);
			_webView.LoadURL(url);
		}
	}

	public bool CanOpenURL(string url)
	{
		// Creates the view on demand only to query it; visibility and callback are not set here.
		if (!_webView)
		{
			_webView = base.gameObject.AddComponent<WebViewBehavior>();
		}
		return _webView.CanOpenURL(url);
	}

	public void HideWebPage()
	{
		if ((bool)_webView)
		{
			_webView.SetVisibility(visible: false);
			// Hiding keeps the component; only OpenWebPage and OnDestroy destroy it.
			_webView.setCallback(null);
		}
	}

	private IEnumerator DoLoadFail()
	{
		yield return 2;
		UIStation.Class<CommonUI>().ShowPopMessage("免費好康無法開啟");
		HideWebPage();
	}

	private IEnumerator CloseWebPage()
	{
		yield return 2;
		HideWebPage();
	}

	private void DestroyObject()
	{
		if ((bool)_webView)
		{
			_webView.setCallback(null);
			UnityEngine.Object.DestroyImmediate(_webView, allowDestroyingAssets: true);
		}
	}

	public void onLoadStart(string url)
	{
		UnityEngine.Debug.Log("Call onLoadStart : " + url);
	}

	public void onLoadFinish(string url)
	{
		UnityEngine.Debug.Log("Call onLoadFinish : " + url);
	}

	public void onLoadFail(string url)
	{
		UnityEngine.Debug.Log("Call onLoadFail : " + url);
		StartCoroutine(DoLoadFail());
	}

	public void onClose()
	{
		UnityEngine.Debug.Log("Call onClose");
		StartCoroutine(CloseWebPage());
	}

	private void OnDestroy()
	{
		DestroyObject();
	}
}
