/*
 * Wires up two mission views: the first is shown and the second is kept hidden. A completed
 * submission from either view hides this form and starts Login's user Facebook data request as a
 * coroutine on CommonUI. The static helpers ask Android's package manager whether a package is
 * installed. They also record, per ad index in PlayerPrefs, which bundle ID was last clicked.
 */
using System;
using UnityEngine;

/// <summary>
/// 抽獎券介面．
/// </summary>
public class ChamberTicketUI : UIController, IUIPrefab
{
    private UI_007 _AndroidMissonView;
    private UI_007ios _iOSMissionView;
	
	protected GameObject GOMission;
	protected GameObject GOMission_iOS;
	
    private static WebBrowser _webBrowser = null;
	
	/// <summary>
	/// The array must follow the prefab's order: index 1 is the Android mission view and index 2
	/// the iOS one. The components added here are fetched again in Create, so Attach must run
	/// first.
	/// </summary>
	void IUIPrefab.Attach(GameObject[] go)
	{
        GOMission = go[1];
		GOMission.AddComponent<UI_007>();
		
		GOMission_iOS = go[2];
		GOMission_iOS.AddComponent<UI_007ios>();
	}
	
    protected override void Create()
    {
		GOMission.SetActive(true);
		GOMission_iOS.SetActive(false);
        _AndroidMissonView = Component<UI_007>(GOMission);
        _AndroidMissonView.OnSubmitCompleted = GotoLiveChamberOrKnowledgeQuiz;
        _iOSMissionView = Component<UI_007ios>(GOMission_iOS);
        _iOSMissionView.OnSubmitCompleted = GotoLiveChamberOrKnowledgeQuiz;
    }

    /// <summary>
    /// The coroutine is started on CommonUI, not on this form, which Hide has just hidden.
    /// </summary>
    private void GotoLiveChamberOrKnowledgeQuiz()
    {
        Hide();
        UIStation.Class<CommonUI>().StartCoroutine(Login.Instance.CallGetUserFacebookData());
    }

    /// <summary>
    /// Reaches the current activity through the Unity Java bridge, so it works only on Android. It
    /// walks the package list from getInstalledPackages with flags 0. It returns true on the first
    /// packageName that equals bundleID, logging the result either way.
    /// </summary>
    public static bool CheckApkInstalled(string bundleID)
    {
        AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject joActivity = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject joPackageManager = joActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject joInstalled = joPackageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int size = joInstalled.Call<int>("size");

        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject joInfo = joInstalled.Call<AndroidJavaObject>("get", i);
            string package = joInfo.Get<string>("packageName");
            if (package.CompareTo(bundleID) == 0)
            {
                CommonFunction.DebugMsg(string.Format("Check AppIsInstalled : {0}  {1}", bundleID, "Installed"));
                return true;
            }
        }
        CommonFunction.DebugMsg(string.Format("Check AppIsInstalled : {0}  {1}", bundleID, "not Install"));
        return false;
    }

    /// <summary>
    /// Compares the value stored under the key ADCLICK_{index} with bundleID. For example, after
    /// RecordADClick(2, "x"), CheckADClick(2, "x") is true and CheckADClick(3, "x") is false.
    /// </summary>
    public static bool CheckADClick(int index, string bundleID)
    {
        string value = PlayerPrefs.GetString(string.Format("ADCLICK_{0}", index), string.Empty);
        bool ret = (value == bundleID);
        return ret;
    }

    /// <summary>
    /// Overwrites any earlier bundle ID stored for the same index, so each index keeps only the
    /// latest one.
    /// </summary>
    public static void RecordADClick(int index, string bundleID)
    {
        PlayerPrefs.SetString(string.Format("ADCLICK_{0}", index), bundleID);
    }
}
