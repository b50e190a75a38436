/// <summary>
/// The player logged out (tool bars close).
/// </summary>
public class LogoutEvent : IEvent
{
    public static readonly LogoutEvent Instance = new LogoutEvent();

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Logout!";
    }
}

/// <summary>
/// The player finished logging in.
/// </summary>
public class LoginEvent : IEvent
{
    public static readonly LoginEvent Instance = new LoginEvent();

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Login!";
    }
}

/// <summary>
/// AudioClipManager dropped all loaded clips.
/// </summary>
public class AudioClipClearEvent : IEvent
{
    public static readonly AudioClipClearEvent Instance = new AudioClipClearEvent();

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Audio Clips Cleared!";
    }
}
