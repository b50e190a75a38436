/*
 * Drives a loading panel that downloads and plays a video through the shared UnityMovieView
 * instance. The constructor finds a progress label and a fill sprite and clears them. LoadUrl
 * shows the panel, routes download progress and the play result back to this class and starts
 * loading. The result handler always hides the panel. It sets ChamberAds.IsGotoFight true for
 * success, skip, seek or an already existing video, and false otherwise, with a download-failure
 * message when saving fails.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using QuataTro.MovieView;
using System;

public class UIChamberMovie : ViewPageBase
{
    private UILabel _progressLabel;
    private UISprite _progressSprite;

    private UnityMovieView _videoView;

    public UIChamberMovie(GameObject view) : base(view)
    {
        // L02 is the percentage label and P2 the filled progress sprite.
        UIControl.GetObject(view, "L02", out _progressLabel);
        UIControl.GetObject(view, "P2", out _progressSprite);
        _progressLabel.text = null;
        _progressSprite.fillAmount = 0f;
    }

    public void LoadUrl(string moviePath, string movieUrl, int miniPlaySeonds)
    {
        gameObject.SetActive(true);
        _videoView = UnityMovieView.StaticInstance;
        _videoView.ResultCallback = PlayVideoResult;
        _videoView.RequestObject = gameObject;
        _videoView.DownloadProgressCallback = DownloadProgressCallback;
        _videoView.LoadUrl(moviePath, movieUrl, miniPlaySeonds);
    }

    private void DownloadProgressCallback(float progress)
    {
        // Keeps one decimal by truncating rather than rounding: progress 0.4567 gives 456, shown
        // as "45.6%", with fill 0.4567.
        var percent = Mathf.FloorToInt(progress * 1000);
        _progressLabel.text = string.Format("{0}.{1}%", percent / 10, percent % 10);
        _progressSprite.fillAmount = progress;
    }

    private void PlayVideoResult(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Succeed:
                gameObject.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = true;
                break;
            case ShowResult.UserSkip:
                gameObject.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = true;
                break;
            case ShowResult.UserSeek:
                gameObject.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = true;
                break;
            case ShowResult.Error_SaveMovie:
                gameObject.SetActive(false);
                UIStation.Class<MessageUI>().MessageShow("下載影片失敗", eMessageUIType.Move);
                CommonObject<ChamberAds>.Object.IsGotoFight = false;
                break;
            case ShowResult.Exists_Play:
                gameObject.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = true;
                break;
            default:
                gameObject.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = false;
                break;
        }
    }

    public void CloseView()
    {
        // _videoView is only set in LoadUrl, so the shared view is removed only after a load was
        // started through this panel.
        if (_videoView)
        {
            UnityMovieView.StaticInstance.RemoveView();
        }
    }
}
