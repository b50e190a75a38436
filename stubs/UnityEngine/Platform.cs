// Stand-in for Unity's platform classes: Application, Time, Screen, SystemInfo, Input, Caching, Handheld, Debug, LayerMask.
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string _resourcesPath = "Resources", _streamingAssetsPath = "StreamingAssets",
			_persistentDataPath = "persistent", _temporaryCachePath = "cache", _dataPath = "data";
		internal static bool _quitRequested;

		public static string persistentDataPath { get { return _persistentDataPath; } }
		public static string streamingAssetsPath { get { return _streamingAssetsPath; } }
		public static string temporaryCachePath { get { return _temporaryCachePath; } }
		public static string dataPath { get { return _dataPath; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static string unityVersion { get { return "4.7.2f1"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseTraditional; } }

		// Network access is assumed (the stand-in's servers run on loopback).
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Only prints the address. Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		/// <summary>
		/// Only records the request in _quitRequested. Unity closes the running player.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			_quitRequested = true;
		}

		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		// A plain phone without an advertising id service: nothing is reported.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return EngineHost.RealTime; } }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		/// <summary>
		/// Only fullScreen is kept, so width and height stay 720 and 1280. In Unity, width and
		/// height follow the new resolution.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { fullScreen = fullscreen; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>
	/// Every value here is fixed. Unity reads these values from the device it runs on.
	/// </summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "356938035643809"; } }
		public static string deviceModel { get { return "Generic Android Phone"; } }
		public static string deviceName { get { return "android"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Adreno (TM) 330"; } }
		public static string graphicsDeviceVendor { get { return "Qualcomm"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int supportedRenderTargetCount { get { return 1; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsLocationService { get { return true; } }
		public static bool supportsVibration { get { return true; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supports3DTextures { get { return true; } }
	}

	// No keyboard on a phone; the back key is never down.
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Caching
	{
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
		public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
		/// <summary>
		/// Always 0 here, so spaceFree equals maximumAvailableDiskSpace. Unity reports what the
		/// cache actually holds.
		/// </summary>
		public static long spaceOccupied { get { return 0; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
	}

	public static class Handheld
	{
		// Nothing is shown; the movie counts as played to its end.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("[Movie] " + path);
			return true;
		}
	}

	public static class Debug
	{
		static readonly object _lock = new object();

		static void Write(string prefix, object message)
		{
			lock (_lock) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("[warn] ", message); }
		public static void LogError(object message) { Write("[error] ", message); }
		public static void LogException(Exception exception) { Write("[error] ", exception); }
	}

	public struct LayerMask
	{
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>
		/// Only the six built-in names are known, so a layer the project defines gives -1 here.
		/// Unity finds such a layer by its name.
		/// </summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(_names, layerName); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum NPOTSupport { None, Restricted, Full }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
