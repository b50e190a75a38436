// Stand-in for Prime31's Etcetera Android plug-in: local notifications are kept in a schedule (nothing is shown), text-to-speech has nothing to start.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static readonly Dictionary<int, DateTime> _scheduled = new Dictionary<int, DateTime>();

		public static void initTTS()
		{
		}

		/// <summary>Schedules (or replaces) the notification with this request code and returns the code, which cancelNotification takes.</summary>
		public static int scheduleNotification(int secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
		{
			_scheduled[requestCode] = DateTime.Now.AddSeconds(secondsFromNow);
			return requestCode;
		}

		public static void cancelNotification(int notificationId)
		{
			_scheduled.Remove(notificationId);
		}
	}

	public class EtceteraAndroidEventListener : UnityEngine.MonoBehaviour
	{
	}
}
