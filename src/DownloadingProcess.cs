using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

   /// <summary>
   /// A value type, so a copy returned by DownloadingProcess.Info does not write back; changes must
   /// go through the process's own setters, which write _info directly.
   /// </summary>
   public struct DownloadInfo
    {
        public int Priority;
        public int Version;
        public FileServerData Host;
        public ResourceType Type;
        public string FileName;


        public DownloadInfo(ResourceType type, string fileName, int priority, int version)
        {
            Type = type;
            Priority = priority;
            FileName = fileName;
            Version = version;
            // Host starts null and is filled later through FileHost, which FileLoader sets from
            // the provider dispatcher before the read starts.
            Host = null;
        }
        
    }
   
    public class DownloadingProcess
    {
        private DownloadInfo _info;
        /// <summary>
        /// Observers to notify on completion; it is null when the process is built from a bare WWW,
        /// which makes NotifyCallers return early.
        /// </summary>
        private List<CallerInfo> _callerGroup;
        private WWW _www;
        private AssetBundle _assetBundle;
        private byte[] _bytes;
        private string _url = string.Empty;
        private string _error;
        private string _assetPath;
        /// <summary>
        /// Set by SetWorkingFlag; any value above zero marks the process as started, see
        /// AlreadyWorked.
        /// </summary>
        private float _startTime;
        private float _finishTime;

        /// <summary>
        /// Wraps an existing loader with no DownloadInfo and no callers, so Info holds default
        /// values and no observer is ever notified.
        /// </summary>
        public DownloadingProcess(WWW loader)
        {
            _www = loader;
        }

        /// <summary>
        /// Starts the caller list with a single observer; the tag is passed back unchanged in its
        /// callback, so one observer can tell its requests apart.
        /// </summary>
        public DownloadingProcess(IWWWObserver caller,int callerTag,DownloadInfo info)
        {
            _info = info;
            _callerGroup = new List<CallerInfo>();
            CallerInfo callerInfo;
            callerInfo = new CallerInfo();
            callerInfo.Caller = caller;
            callerInfo.CallerTag = callerTag;
            _callerGroup.Add(callerInfo);
        }
        #region Static data
        private static String _appRoot = null;
        public static String AppRoot
        {
            get
            {
                if (_appRoot == null)
                {
                    String dataPath = Application.dataPath;
                    int index = dataPath.LastIndexOf('/');
                    if (index >= 0)
                    {
                        dataPath = dataPath.Substring(0, index + 1);

                    }
                    _appRoot = "file:///" + dataPath;
                }
                return _appRoot;
            }
        }

        private static string _appDisk;
        public static String AppDisk
        {
            get
            {
                if (_appDisk == null)
                {
                     String dataPath = Application.dataPath;
                     dataPath = dataPath.Substring(0, 2);
                     _appDisk="file:///" + dataPath;
                }
                return _appDisk;
            }
        }
        #endregion

        static void Log(string message)
        {
            CommonFunction.DebugMsg(message);   
        }

        public int Priority
        {
            get
            {
                try
                {
                    return _info.Priority;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                _info.Priority = value;
            }
        }

        /// <summary>
        /// True once SetWorkingFlag has run; FileLoader checks it so that the same queued process
        /// is not started twice.
        /// </summary>
        public bool AlreadyWorked
        {
            get { return _startTime > 0; }
        }

        public void SetWorkingFlag()
        {
            _startTime = Time.time;
        }
        /// <summary>
        /// Counts the network requests started by Work across all processes; it is used only in the
        /// debug message.
        /// </summary>
        public static int requestDownloadFileNum = 0;
        /// <summary>
        /// Starts the read and reports whether it could; false means the process was already
        /// finished, or the host IP or the file name was missing. Host must be assigned before the
        /// call, because its IP is read first. A version of -1 or lower selects the local path: the
        /// URL is turned back into a file path and read right away, and any exception is stored in
        /// _error. Otherwise a WWW is created, and the caller must wait on it.
        /// </summary>
        public bool Work()
        {
            if (IsDone)
            {
                Debug.LogError("===== Work ERROR ==== Already done. " + _info.Host.IP + RelatedPath);
                return false;
            }
            if (String.IsNullOrEmpty(_info.Host.IP))
            {
                Debug.LogError("===== Work ERROR ==== " + _info.Host.IP + RelatedPath + "        Host Is Empty. ");
                return false;
            }
            if (String.IsNullOrEmpty(_info.FileName))
            {
                Debug.LogError("===== Work ERROR ==== " + _info.Host.IP + RelatedPath + "       FileName  Is Empty. ");
                return false;
			}
			if(_info.Version <= -1)
			{
				_url = URL;
				int index = _url.IndexOf(Application.persistentDataPath);
				if(index < 0)
				{
					index = _url.IndexOf("file:///");
					if(index == 0)
					{
						index = "file:///".Length;
					}
				}
                if (index >= 0)
                {
                    CommonFunction.DebugMsg(string.Format("URL#212={0}", _url));
                    try
                    {
                        string file = _url.Substring(index);
                        // Files ending in .unity3d are opened as asset bundles and anything else
                        // is read as raw bytes, matching IsAssetBundle.
                        if(file.EndsWith(".unity3d"))
                        {
                            _assetBundle = AssetBundle.CreateFromFile(file);
                        }
                        else
                        {
                            _bytes = CFile.ReadAllBytes(file);
                        }
                        // Cleared so that error reports success for this direct read.
                        _error = null;
                    }
                    catch(Exception ex)
                    {
                        _error = ex.Message;
                    }
                }
                else
                {
                    requestDownloadFileNum++;
                    CommonFunction.DebugMsg(string.Format("URL#236={0}  要求下載檔案數={1}", _url, requestDownloadFileNum));
                    _www = new WWW(_url);
                }
				return true;
			}
            else
            {
                CommonFunction.DebugMsg("URL#249=" + URL);
                _www = new WWW(URL);
                return true; 
            }
        }

        public bool IsAssetBundle
        {
            get
            {
                return _info.FileName.EndsWith(".unity3d");
            }
        }

        /// <summary>
        /// Only a WWW can be done: after a direct local read, _www stays null and this stays false.
        /// Reading the property when the WWW is done also records the finish time.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (_www == null)
                {
                    return false;
                }
                if (!_www.isDone)
                {
                    return false;
                }
                _finishTime = Time.time;
                return true;
            }
        }
        public DownloadInfo Info
        {
            get
            {
                return _info;
            }
        }

        public FileServerData FileHost
        {
            set
            {
                _info.Host = value;
            }
        }

        public List<CallerInfo> Callers
        {
            get
            {
                return _callerGroup;
            }
        }

        public WWW www
        {
            get {
                return _www;
            }
            set
            {
                _www = value;
            }
        }

        /// <summary>
        /// The WWW's bundle takes precedence, and the stored bundle is returned only when no WWW
        /// exists; bytes, url and error below follow the same rule.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if(_www != null)
                {
                    return _www.assetBundle;
                }
                else
                {
                    return _assetBundle;
                }
            }
            set
            {
                _assetBundle = value;
            }
                
        }

        public byte[] bytes
        {
            get
            {
                if(_www != null)
                {
                    return _www.bytes;
                }
                else
                {
                    return _bytes;
                }
            }
        }

        public string url
        {
            get
            {
                if(_www != null)
                {
                    return _www.url;
                }
                else
                {
                    return _url;
                }
            }
            set
            {
                _url = value;
            }
        }

		public string error
		{
			get
			{
                if (_www != null)
				{
					return _www.error;
				}
				else
				{
					return _error;
				}
			}
        }

        public string assetPath
        {
            get
            {
                return _assetPath;
            }
            set
            {
                _assetPath = value;
            }
        }

        /// <summary>
        /// Stamps the finish time and calls every live observer with this process and that
        /// observer's own tag. A caller is skipped when it is null or when its Equals(null) reports
        /// true, which is how destroyed UnityEngine objects compare. FileLoader can call this
        /// several times for one process, once for each failed retry.
        /// </summary>
        public void NotifyCallers()
        {
            _finishTime = Time.time;
            if (_callerGroup == null)
            {
                return;
            }
            for (int i = 0; i < _callerGroup.Count; i++)
            {
                if (_callerGroup[i].Caller == null)
                {
                    continue; 
                }
                if(_callerGroup[i].Caller.Equals(null))
                {
                    continue;
                }
                _callerGroup[i].Caller.Callback(this, _callerGroup[i].CallerTag);
            }
        }

        public string URL
        {
            get
            {
                //--- 檔案下載路徑採 local path 優先
                string fileHost = _info.Host != null ? _info.Host.IP : string.Empty;
                if (fileHost.Contains("file:///"))
                {
                    //.判斷檔案是否存在
                    string fullPath = Path.Combine(Application.persistentDataPath, RelatedPath);
                    if (File.Exists(fullPath))
                    {
                        //.使用 local path 下載
                        fullPath = "file:///" + fullPath;
                        return fullPath;
                    }
                    return fileHost + RelatedPath;
                }

                return fileHost + TCommon.EncodeDownloadUrl(RelatedPath);
            }
        }

        public string RelatedPath
        {
            get 
            {
                return _info.FileName;
            }
        }

        /// <summary>
        /// Writes the version into the stored struct; FileLoader sets it to -1 to force the
        /// local-read branch of Work.
        /// </summary>
        public void SetVersion(int version)
        {
            _info.Version = version;
        }
    }
