/*
 * Implements the movie view interface by forwarding each call by name to a Java plugin object
 * through AndroidJavaObject. Start and LoadUrl each create a fresh plugin instance, replacing any
 * earlier one; the other calls go through SafeCall, which logs and skips the call while no
 * instance exists.
 */
using System;
using UnityEngine;


namespace QuataTro.MovieView
{
	public class MovieViewAndroid : MovieViewInterface
	{
		private AndroidJavaObject videoView = null;

		public MovieViewAndroid ()
		{
		}

		#region MovieViewInterface implementation

		public void Start() {
			videoView = new AndroidJavaObject("quatatro.unity.movieview.UnityMoviePlugin");
			this.SafeCall ("Start");
		}

		public void Terminate() {
			this.SafeCall ("Terminate");
		}


		public void SetVisibility(bool state) {
			this.SafeCall ("SetVisibility", state);
		}

		public void LoadUrl(string url, int minPlaySeconds)
		{
			// バグ対策
			videoView = new AndroidJavaObject("quatatro.unity.movieview.UnityMoviePlugin");

			// The Java method is called as lower-case loadUrl, unlike the other method names
			// passed here.
			this.SafeCall ("loadUrl", url, minPlaySeconds);
		}

		#endregion
		
		#region MovieViewAndroid implementation

		public void onPause(bool isPause) {
			this.SafeCall ("onPause", isPause);
		}

		void SafeCall(string method, params System.Object[] args) {
			if (videoView != null) {
				videoView.Call(method, args);
			}
			else {
				Debug.Log("SafeCall died");
			}
		}
		
		#endregion
}
}
