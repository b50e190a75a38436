using UnityEngine;

/// <summary> 
/// 資源中轉站，負責對非 Resources 資源檔的讀取。
/// </summary>
public class ResourceStation : MonoBehaviour
{
	private FileLoader _FileLoader;
	private ResourceDownloader _DownLoader;

	public static ResourceStation Instance { get; private set; }

	protected void Awake()
	{
		// Instance is overwritten by each new Awake, so the last-created station wins; there is no
		// duplicate check.
		Instance = this;

		// 初始化
		_FileLoader		= CommonUnity.AddComponent<FileLoader>		(this);
		// Both helpers are created on this object before any RequestToRead call, which relies on
		// _FileLoader being set.
		_DownLoader		= CommonUnity.AddComponent<ResourceDownloader>(this);
	}

	protected void OnDestroy()
	{
		_FileLoader		= null;
		_DownLoader		= null;
	}

	/// <summary> 
	///  讀取資料，tag 預設為 0。
	/// </summary> 
	/// <param name="type">存取資料的目標類型。</param>
	/// <param name="bundleName">讀取資料的檔案名。</param>
	/// <param name="observer">資料讀取的核發單位，讀取成功與否都透過該物件的接口回饋給呼叫者。參見 IWWWObserver</param>
	/// <returns>True if request validate, false if error.</returns>
	public bool RequestToRead(ResourceType type, string bundleName, IWWWObserver observer)
	{
		int tag = 0;
		return RequestToRead(type, bundleName, observer, tag);
	}

	/// <summary>
	/// 讀取Resource一定被保留的文檔，此方法不更改assetPath
	/// </summary>
	/// <param name="assetPath">下載檔案的實體路徑</param>
	/// <param name="observer">資料讀取的核發單位，讀取成功與否都透過該物件的接口回饋給呼叫者。參見 IWWWObserver</param>
	/// <returns>True if request validate, false if error.</returns>
	public bool RequestToRead(string assetPath, IWWWObserver observer)
	{
		int tag = 0;
		return RequestToRead(assetPath, observer, tag);
	}

	public bool RequestToRead(string assetPath, IWWWObserver observer, int tag)
	{
		// Without an observer there is nowhere to report the result, so the request is refused up
		// front.
		if (observer == null)
		{
			return false;
		}

		// 为了对接一样的回调处理，不用reader获取
		DownloadingProcess process = new DownloadingProcess(observer, tag, default(DownloadInfo));
		process.assetPath = assetPath;

		// The callback runs synchronously inside this call, before RequestToRead returns true.
		observer.Callback(process, tag);
		return true;
	}

	/// <summary>
	/// 请求阅读资料。
	/// 当传入 observer 参数为 null 时，本方法将直接返回 false，此时因为没有预设传递结果的对象。
	/// </summary>
	/// <param name="type">存取资料的目标类型。</param>
	/// <param name="bundleName">读取资料的档名。</param>
	/// <param name="observer">资料读取的核发单位，读取成功与否都透过该物件的接口回馈给呼叫者。参见 IWWWObserver</param>
	/// <returns>True if request validate, false if error.</returns>
	public bool RequestToRead(ResourceType type, string bundleName, IWWWObserver observer, int tag)
	{
		if (observer == null)
		{
			return false;							// 当需要传递结果的对象为 null，直接返回
		}

		// An index of -1 is passed to AddRead for every request made through this method.
		int index = -1;

		if (!_FileLoader.AddRead(type, bundleName, index, observer, tag))
		{
			CommonFunction.DebugMsg("ResourceStation.Request() error. Add a task mission failed.");
			return false;							// 当派遣任务失败，直接返回
		}

		return true;
	}

	public bool RequestToReadAsyn(ResourceType type, string bundleName, IWWWObserver observer, int tag)
	{
		if (observer == null)
		{
			return false;							// 当需要传递结果的对象为 null，直接返回
		}

		int index = -1;

		// This takes the same path as RequestToRead, so both report through the observer in the
		// same way.
		if (!_FileLoader.AddRead(type, bundleName, index, observer, tag))
		{
			CommonFunction.DebugMsg("ResourceStation.Request() error. Add a task mission failed.");
			return false;							// 当派遣任务失败，直接返回
		}

		return true;
	}
}
