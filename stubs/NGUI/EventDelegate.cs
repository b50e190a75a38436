// Stand-in for NGUI's EventDelegate: a callback kept in a widget's event list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			list.Add(new EventDelegate(callback));
		}
	}

	// Runs a copy of the list, so a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
