/*
 * Plays the startup logo video full screen and exposes IsDone, which the launcher polls before
 * loading continues.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 播放影片的核心程式
/// </summary>
public sealed class MoviePlayer : MonoBehaviour {
    /// <summary>這一個類別的靜態參考值</summary>
    public static MoviePlayer Instance { get; private set; }

    /// <summary>
    /// 影片的目錄
    /// </summary>
    public const string DIR = "Assets/_ART/App";

    /// <summary>跑馬燈影片</summary>
    public const string LOGO_MOVIE = "Logo.mp4";

    /// <summary>影片播放完<br />True 則繼續下一階段</summary>
    private bool _isDone;

    private void Awake() {
        Instance = this;
    }

    /// <summary>影片播放完<br />True 則代表完成</summary>
    public bool IsDone {
        get { return _isDone; }
    }

    /// <summary>播放影片</summary>
    public void PlayLogoMovie() {
        _isDone = false;
        StartCoroutine(ShowLogoMovie());
    }

    /// <summary>
    /// 跑馬燈影片
    /// </summary>
    private IEnumerator ShowLogoMovie() {
        Handheld.PlayFullScreenMovie(LOGO_MOVIE, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        // Set as soon as the playback call returns.
        _isDone = true;
        yield break;
    }
}
