// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject), answering as a plain phone:
// a fixed device id, and an installed-package list that holds no other app.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string _className;

		public AndroidJavaObject(string className, params object[] args) { _className = className; }

		/// <summary>
		/// Calls that return nothing are dropped here, while Unity's Call runs the Java method and
		/// throws when no such method exists.
		/// </summary>
		public void Call(string methodName, params object[] args) { }

		public T Call<T>(string methodName, params object[] args)
		{
			object result = null;
			switch (methodName)
			{
				case "getDeviceId": result = SystemInfo.deviceUniqueIdentifier; break;
				case "getPackageManager": result = new AndroidJavaObject("android.content.pm.PackageManager"); break;
				case "getApplicationContext": result = new AndroidJavaObject("android.content.Context"); break;
				case "getSystemService": result = new AndroidJavaObject("android.telephony.TelephonyManager"); break;
				case "getInstalledPackages": result = new AndroidJavaObject("java.util.List"); break;
				case "size": result = 0; break;
			}
			if (result == null)
				throw new Exception("java.lang.NoSuchMethodError: no method " + methodName + " in " + _className);
			return (T)result;
		}

		public T Get<T>(string fieldName)
		{
			throw new Exception("java.lang.NoSuchFieldError: no field " + fieldName + " in " + _className);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("java.lang.NoSuchFieldError: no static field " + fieldName);
		}
	}
}
