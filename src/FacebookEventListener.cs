using System;

/// <summary>
/// Facebook sign-in notifications for the login flow. FBController raises them.
/// </summary>
public static class FacebookEventListener
{
    /// <summary> The player is signed in to Facebook. </summary>
    public static event Action sessionOpenedEvent;

    /// <summary> The sign-in failed or was cancelled; the argument says why. </summary>
    public static event Action<string> loginFailedEvent;

    /// <summary> Runs after each profile request, once FBController.UserName is known. </summary>
    public static Action ProfileCallback;

    public static void OnSessionOpened()
    {
        if (sessionOpenedEvent != null)
        {
            sessionOpenedEvent();
        }
    }

    public static void OnLoginFailed(string error)
    {
        if (loginFailedEvent != null)
        {
            loginFailedEvent(error);
        }
    }

    public static void OnProfileReceived()
    {
        if (ProfileCallback != null)
        {
            ProfileCallback();
        }
    }
}
