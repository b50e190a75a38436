/*
 * Unity component that names its GameObject, creates an Android movie view in Awake, and forwards
 * visibility, loading, pause and destroy events to it; string results from onResult reach Callback
 * as ShowResult values.
 */
using UnityEngine;
using System;

using QuataTro.MovieView;


public class MovieViewBehavior : MonoBehaviour, IMovieCallback
{

	const string GAME_OBJECT_NAME = "UnityMovieView";

	MovieViewInterface videoView = null;

	private void Awake() {
		this.gameObject.name = GAME_OBJECT_NAME;

		videoView = new MovieViewAndroid();
	}

	public void OnDestroy() {
		videoView.Terminate ();
	}

	public void SetVisibility(bool state) {
		videoView.SetVisibility (state);
	}

	public void LoadUrl(string url, int minPlaySeconds) {
		videoView.LoadUrl (url, minPlaySeconds);
	}


	public Action<ShowResult> Callback;
		public void onResult(string content) {
		bool hasValue = false;
		ShowResult result = ShowResult.Failed;

		try {
			// Enum.Parse accepts names or numbers, so "100" becomes DownloadFailed; unparsable
			// text is only logged, and Callback is skipped.
			result = (ShowResult)Enum.Parse(typeof(ShowResult), content);
			hasValue = true;
		}
		catch {
			Debug.Log("ShowResult: " + content);
		}

		if (hasValue && Callback != null) {
			Callback(result);
		}
	}

	private void OnApplicationPause(bool isPause) {
		if (videoView != null) {
			videoView.onPause(isPause);
		}
	}


}
