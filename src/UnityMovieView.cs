/*
 * Shared scene component that downloads a movie to a local path when the file is missing, then
 * passes it to a MovieViewBehavior for playback. LoadUrl replaces any earlier view and starts the
 * Loading coroutine, which tries the download up to ten times through the nested WebClient
 * wrapper, polling once per second and reporting progress. RequestObject acts as the caller's
 * liveness flag: once it is gone the download is aborted, and playback or the error result is sent
 * only while it is active.
 */
using QuataTro.MovieView;
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;

public class UnityMovieView : MonoBehaviour
{
	private const string GAME_OBJECT_NAME = "UnityMovieView";
	private MovieViewBehavior _videoView;
	public Action<ShowResult> ResultCallback;
	public GameObject RequestObject;
	public Action<float> DownloadProgressCallback;

	private static UnityMovieView _staticInstance;

	/// <summary>
	/// Finds or creates the GameObject named UnityMovieView and reuses or adds this component on
	/// it, so callers share one instance; the ! check also treats a destroyed instance as missing
	/// and rebuilds it.
	/// </summary>
	public static UnityMovieView StaticInstance
	{
		get
		{
			if (!_staticInstance)
			{
				var root = GameObject.Find(GAME_OBJECT_NAME);
				if (!root) root = new GameObject(GAME_OBJECT_NAME);
				_staticInstance = root.GetComponent<UnityMovieView>();
				if (!_staticInstance) _staticInstance = root.AddComponent<UnityMovieView>();
			}
			return _staticInstance;
		}
	}

	/// <summary>
	/// ResultCallback is copied onto the new view here, so assigning it after this call does not
	/// reach that view.
	/// </summary>
	public void LoadUrl(string moviePath, string movieUrl, int minPlaySeconds)
	{
		RemoveView();
		_videoView = gameObject.AddComponent<MovieViewBehavior>();
		_videoView.Callback = ResultCallback;
		StartCoroutine(Loading(moviePath, movieUrl, minPlaySeconds));
	}

	public void HideView()
	{
		if (_videoView)
		{
			_videoView.SetVisibility(false);
		}
	}

	public void RemoveView()
	{
		if (_videoView)
		{
			// The field keeps the destroyed reference afterwards, but Unity's bool check then
			// reads it as false.
			DestroyImmediate(_videoView, true);
		}
	}

	void OnDestroy()
	{
		RemoveView();
	}

	IEnumerator Loading(string moviePath, string movieUrl, int minPlaySeconds)
	{
		var movieName = System.IO.Path.GetFileName(movieUrl);
		// A file already at moviePath is played without downloading; its contents are not checked.
		if (!System.IO.File.Exists(moviePath))
		{
			var isDone = false;
			WWW_2 loader = null;
			for (var i = 0; i < 10; i++ )
			{
				loader = new WWW_2(movieUrl);
				// The first poll waits a second, so each attempt takes at least one second.
				yield return new WaitForSeconds(1f);
				while (!loader.isDone)
				{
					// If the requester is destroyed mid-download, the request is cancelled, the
					// client is disposed after three seconds, and the coroutine ends with no
					// callback.
					if (RequestObject)
					{
						DownloadProgressCallback(loader.progress);
					}
					else
					{
						loader.Abort();
						yield return new WaitForSeconds(3f);
						loader.Dispose();
						loader = null;
						yield break;
					}
					yield return new WaitForSeconds(1f);
				}

				// Error and empty-data results both dispose the client and wait 0.3 seconds before
				// the next of the ten attempts.
				if (loader.error != null)
				{
					Debug.LogError(string.Format("download movie error: {0}\n{1}", movieUrl, loader.error));
					loader.Dispose();
					yield return new WaitForSeconds(0.3f);
				}
				else if(loader.bytes == null || loader.bytes.Length <= 0)
				{
					Debug.LogError("download movie error: data null or length zero");
					loader.Dispose();
					yield return new WaitForSeconds(0.3f);
				}
				else
				{
					// On success the folder is created, the bytes are written, the loader is
					// released, and unused assets and garbage are collected before the retry loop
					// ends.
					isDone = true;
					if (RequestObject)
					{
						DownloadProgressCallback(loader.progress);
					}
					string fileDir = Path.GetDirectoryName(moviePath);
					Directory.CreateDirectory(fileDir);
					CFile.WriteAllBytes(moviePath, loader.bytes);
					loader.Dispose();
					loader = null;
					Resources.UnloadUnusedAssets();
					GC.Collect();
					yield return new WaitForSeconds(1f);
					break;
				}
			}
			// After ten failed attempts the view's callback receives PlayerError, but only while
			// the requester is still active.
			if (!isDone)
			{
				if (RequestObject && RequestObject.activeInHierarchy)
				{
					if (_videoView.Callback != null) _videoView.Callback(ShowResult.PlayerError);
				}
				yield break;
			}
		}
		if (RequestObject && RequestObject.activeInHierarchy)
		{
			var movieFileUrl = "file://" + moviePath;
			_videoView.LoadUrl(movieFileUrl, minPlaySeconds);
		}
	}

	/// <summary>
	/// Wraps WebClient's async download in polled properties: error, progress, bytes and isDone are
	/// set by WebClient's event callbacks and read by the coroutine.
	/// </summary>
	public class WWW_2
	{
		WebClient _loader;
		string _url;
		string _error;
		float _progress;
		bool _isDone;
		byte[] _bytes;
		long _bytesReceived;

		public WWW_2(string url)
		{
			// A failure while starting, such as an invalid URI, is stored in error and marks the
			// request done at once.
			Reset();
			_url = url;
			try
			{
				_loader = new WebClient();
				_loader.Credentials = CredentialCache.DefaultCredentials;
				_loader.DownloadProgressChanged += DownloadProgressCallback;
				_loader.DownloadDataCompleted += DownloadDataCompletedCallback;
				System.Uri downloadUri = new System.Uri(_url);
				_loader.DownloadDataAsync(downloadUri);
			}
			catch (Exception e)
			{
				_error = e.Message;
				_isDone = true;
			}
		}

		public string url { get { return _url; } }

		public string error { get { return _error; } }

		public float progress { get { return _progress; } }

		public bool isDone { get { return _isDone; } }

		public byte[] bytes { get { return _bytes; } }

		private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
		{
			_bytesReceived = e.BytesReceived;
			// Progress is received bytes over total bytes, e.g. 250 of 1000 gives 0.25.
			_progress = (float)((double)_bytesReceived / (double)e.TotalBytesToReceive);
		}

		private void DownloadDataCompletedCallback(object sender, DownloadDataCompletedEventArgs e)
		{
			if (e.Error != null)
				_error = e.Error.Message;
			else if (e.Cancelled)
				_error = "Cancelled";
			// Result is read only after success, since reading it after an error or cancel
			// throws.
			if (_error == null)
				_bytes = e.Result;
			// isDone is set only after error or bytes has been filled in.
			_isDone = true;
		}

		public void Abort()
		{
			// Completion after a cancel is still reported through DownloadDataCompletedCallback.
			_loader.CancelAsync();
		}

		private void Reset()
		{
			_url = null;
			_error = null;
			_bytes = null;
			_isDone = false;
			_bytesReceived = 0;
		}

		/// <summary>
		/// A second call only repeats Reset, since _loader is set to null after the first.
		/// </summary>
		public void Dispose()
		{
			if (_loader != null)
			{
				_loader.Dispose();
				_loader = null;
			}
			Reset();
		}
	}
}
