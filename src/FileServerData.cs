using System.Collections.Generic;
using UnityEngine;

public class FileServerData
{  
    public string IP;

    /// <summary>
    /// Name the older FileIPUI lists and saves as DEBUG_FILE_IP; StartConfigUI saves the IP under that
    /// key, so the name of a server is its IP.
    /// </summary>
    public string Name
    {
        get { return IP; }
    }
}

	public class ResourceProviderDispatcher
    {
		FileServerData _defaultGameFile;
		FileServerData _diskFile;
		private List<FileServerData> _fileServerList = new List<FileServerData>();

        public ResourceProviderDispatcher()
        {
			_defaultGameFile = null;
        }
        	
		public FileServerData Find(ResourceType type)
        {
			if(_defaultGameFile != null)
            {
				return _defaultGameFile;
            }
			return _diskFile;  
        }

		public void SetConfig(List<FileServerData> fileServerList)
        {
            // A null list logs an error and keeps the earlier choice and Client.FileServerIP as
            // they were.
            if (fileServerList == null)
            {
                UnityEngine.Debug.LogError("沒有檔案伺服器清單");
                return;
            }
            _fileServerList = fileServerList;

            List<FileServerData> list = new List<FileServerData>(fileServerList);
            if (!GlobalDefine.LOAD_FTP)
            {
                list.Clear();
            }

            if (list.Count > 0)
			{
                _defaultGameFile = list[UnityEngine.Random.Range(0, list.Count)];
            }
			else
			{
				if(_diskFile == null)
				{
					SetLocalDiskConfig(out _diskFile);
				}
				_defaultGameFile = _diskFile;
			}

            Client.FileServerIP = _defaultGameFile.IP;
        }
		
		internal void SetLocalConfig()
        {
			FileServerData d = new FileServerData();
			d.IP = DownloadingProcess.AppRoot;
			_diskFile = d;
			_defaultGameFile = d;
			_fileServerList.Add(_diskFile);
		}
		
		internal void SetLocalDiskConfig(out FileServerData data)
        {
			FileServerData d = new FileServerData();
			d.IP = DownloadingProcess.AppRoot;
			data = d;
		}

		internal void SetMobileConfig()
		{
			FileServerData d = new FileServerData();
			d.IP = "file://" + Application.persistentDataPath + "/";
			_diskFile = d;
			_defaultGameFile = d;
			_fileServerList.Add(_diskFile);
		}
		
		public bool IsConfigReady
		{
			get
			{
                // This counts the list SetConfig was given, not the one it drew from. So with
                // LOAD_FTP off, a non-empty list reports ready while the disk entry is used, and
                // an empty list reports not ready.
                return _fileServerList.Count > 0;
			}
		}
    }
