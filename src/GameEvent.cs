/*
 * Defines event types that each report their runtime type name as the event name and a fixed
 * message string as the data. GameEvent.Name<T> builds a throwaway instance to read that name
 * without needing an existing event.
 */
using UnityEngine;

public class GameEvent
{
    /// <summary>
    /// The new() constraint requires a parameterless constructor, so the event classes that declare
    /// other constructors also declare an empty one.
    /// </summary>
    public static string Name<T>() where T : IEvent, new()
    {
        IEvent evt = new T();
        return evt.GetName();
    }
}
public class ScreenMaskTouchedEvent : IEvent
{
    string IEvent.GetName()
    {
        // Concatenation turns the Type into its full type name, so each class's name is unique to
        // that class.
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Screen Mask Touched!";
    }
}

public class LoginResultEvent : IEvent
{
    /// <summary>
    /// The result code travels in this field; GetData returns the same fixed text whatever its
    /// value.
    /// </summary>
    public byte ResultCode;
    public LoginResultEvent() { }

    public LoginResultEvent(byte resultCode)
    {
        ResultCode = resultCode;
    }

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Login Failed!";
    }
}

public class FreeDrawCardCountDownUpdate : IEvent
{
    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Free Draw Card CountDown Update!";
    }
}

public class UpdateServerTimeEvent : IEvent
{
    /// <summary>
    /// The time travels in this field; GetData returns only a fixed message.
    /// </summary>
    public System.DateTime ServerTime;
    public UpdateServerTimeEvent() { }

    public UpdateServerTimeEvent(System.DateTime serverTime)
    {
        ServerTime = serverTime;
    }

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "Update Server Time!";
    }
}

public class FightTouchEvent : IEvent
{
    public int TouchIndex;
    public FightTouchEvent()
    {
    }

    public FightTouchEvent(int idx)
    {
        if (TouchIndex == idx)
        {
            return;
        }
        TouchIndex = idx;
    }

    string IEvent.GetName()
    {
        return "" + this.GetType();
    }

    object IEvent.GetData()
    {
        return "FightTouchEvent Update";
    }
}
