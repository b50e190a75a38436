/*
 * Holds progress and prompt fields for a file update. OnUpdate fetches and shows FtpLoadingUI when
 * none is held, then forwards the tick to it.
 */
using System;
using UnityEngine;

public class FileUpdate
{
    public string AskText = string.Empty;

    public bool IsAsk;

    public Action AskAction;

    public string Message = string.Empty;

    public float Maximum;

    public float Minimun;

    public float Progress;

    private FtpLoadingUI _UI;

    public void OnUpdate()
    {
        if (!_UI)
        {
            _UI = UIStation.Class<FtpLoadingUI>();

            _UI.Show();
        }

        _UI.OnUpdate();
    }
}
