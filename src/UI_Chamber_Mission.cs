/*
 * Mission panel for the chamber ad flow. Create finds two buttons, the prize panel with its close
 * button, and a loading panel wrapped in UIChamberMovie. The first button closes the UI and sends
 * the answer without a challenge. The second checks the question and movie data, then clears
 * IsGotoFight and starts ChamberAds.MovieProcess. In the editor it then sets IsGotoFight true at
 * once; on a device it downloads and plays the movie. Disabling the panel closes the movie view,
 * and resuming the app hides loading and sets IsGotoFight true.
 */
using System;
using System.IO;
using UnityEngine;

public class UI_Chamber_Mission : UIControl
{
    private ChamberAds _chamberAds;
    private GameObject[] _GoButton = new GameObject[2];
    private GameObject[] _GoPrize = new GameObject[2];
    private GameObject _GoLoading;
    private UIChamberMovie _moviePlayer;

    protected override void Create()
    {
        _chamberAds = CommonObject<ChamberAds>.Object;

        var prefabControl = GetComponent<PrefabControl>();
        Transform t = prefabControl.CloneObject.transform;

        // Index 0 is the decline button and index 1 the challenge button; _GoPrize holds the prize
        // panel, then its close button.
        GetObject(t, "Button01", out _GoButton[0]);
        GetObject(t, "Button02", out _GoButton[1]);
        GetObject(t, "prize", out _GoPrize[0]);
        GetObject(t, "prize/B01", out _GoPrize[1]);

        UIEventListener.Get(_GoButton[0]).onClick = delegate(GameObject _obj)
        {
            _chamberAds.SetActiveUI(false);
            _chamberAds.IsChallenge = false;
            _chamberAds.SendPlayerAnswer();
        };
        UIEventListener.Get(_GoButton[1]).onClick = delegate(GameObject _obj)
        {
            var chamberAds = CommonObject<ChamberAds>.Object;

            _chamberAds.IsChallenge = true;
            // The checks run in order, and the first failure shows a numbered data error with the
            // question ID and stops the flow. For example, error 3 means DataQA and its MovieID
            // passed but Data is null.
            if (chamberAds.DataQA == null)
            {
                UIStation.Class<MessageUI>().MessageShow("Data Error 1-" + chamberAds.QuestionID, eMessageUIType.Move);
            }
            else if (chamberAds.DataQA.MovieID == 0)
            {
                UIStation.Class<MessageUI>().MessageShow("Data Error 2-" + chamberAds.QuestionID, eMessageUIType.Move);
            }
            else if (chamberAds.Data == null)
            {
                UIStation.Class<MessageUI>().MessageShow("Data Error 3-" + chamberAds.QuestionID, eMessageUIType.Move);
            }
            else if (String.IsNullOrEmpty(chamberAds.Data.Url))
            {
                UIStation.Class<MessageUI>().MessageShow("Data Error 4-" + chamberAds.QuestionID, eMessageUIType.Move);
            }
            else
            {
                // null marks the outcome as undecided until the editor shortcut, the movie result
                // or an app resume sets it.
                _chamberAds.IsGotoFight = null;
                StartCoroutine(_chamberAds.MovieProcess());
                if (Application.isEditor)
                {
                    _chamberAds.IsGotoFight = true;
                }
                else
                {
                    // The cache file is the data hash plus the URL's extension; for example, hash
                    // h1 and a URL ending in clip.mp4 give <temporaryCachePath>/Movie/h1.mp4.
                    var moviePath = Application.temporaryCachePath + "/Movie/" + chamberAds.Data.Hash + Path.GetExtension(chamberAds.Data.Url);
                    _moviePlayer.LoadUrl(moviePath, chamberAds.Data.Url, 10);
                }
            }
        };
        UIEventListener.Get(_GoPrize[1]).onClick = delegate(GameObject _obj)
        {
            _chamberAds.SetActiveUI(false);
        };

        UIControl.GetObject(t, "loading", out _GoLoading);
        // The click handlers above read _moviePlayer only when clicked, by which time this
        // assignment has run.
        _moviePlayer = new UIChamberMovie(_GoLoading);
        _GoLoading.SetActive(false);
        SetActivePrizeUI(false);
    }

    private void OnDisable()
    {
        if (_moviePlayer != null)
        {
            _moviePlayer.CloseView();
        }
    }

    public void SetActivePrizeUI(bool active)
    {
        _GoPrize[0].SetActive(active);
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // On resume, any active loading panel is hidden and the fight is allowed to go ahead,
            // whatever the movie outcome was.
            if (_GoLoading)
            {
                _GoLoading.SetActive(false);
                CommonObject<ChamberAds>.Object.IsGotoFight = true;
            }
        }
    }
}
