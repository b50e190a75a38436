namespace QuataTro.MovieView
{
	public enum ShowResult {
		Failed, // 失敗しました
		Skipped, // 途中で中止しました
		Finished, // 正常に終了しました
		/// <summary>
		/// Values from here on continue from 100, so StartQuestion is 101.
		/// </summary>
		DownloadFailed = 100, // ダウンロード中の失敗
		StartQuestion, // 質問開始
		/// <summary>
		/// The player could not be made ready for the movie (UnityMovieView gives up after its retries).
		/// </summary>
		PlayerError,
	}

	public interface MovieViewInterface {
		void Start();
		void Terminate(); // 画面消しを行うわけではなく、終了を行う
		void SetVisibility(bool state);
		void LoadUrl(string url, int minPlaySeconds);
		void onPause(bool isPause);
	}

	/// <summary>
	/// Receives the plugin's result as text naming a ShowResult member.
	/// </summary>
	public interface IMovieCallback {
		void onResult(string content);
	}
}
