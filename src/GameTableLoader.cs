/*
 * Loads every data table listed in GameRegistry.TableSet and moves the shared loading view from 0
 * to 1 as it goes. RequestLoad rebuilds _tableObjects. It then either reads editor .dat files one
 * per frame in a coroutine, or asks ResourceStation for .bin files, whose results come back
 * through the IWWWObserver callback and are LZMA-decoded. In both paths the tag is the table's
 * index in _tableObjects: it selects the table and sets progress to (tag + 1) / _loadingMaxCount.
 * Reaching the last index starts DoReadFinish, which sets IsFinished for callers that poll it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameTableLoader : IWWWObserver
{
    public GameTableLoader()
    {
    }

	/// <summary>
	/// Created on first access; the finalizer clears it, so the next access builds a fresh loader.
	/// </summary>
	public static GameTableLoader Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new GameTableLoader();
			}
			return _Instance;
		}
	}

	~GameTableLoader()
	{
		_Instance = null;
	}


	/// <summary>
	/// Requests the load.
	/// </summary>
	public void RequestLoad()
	{
		// Reset before anything is queued, so callers polling IsFinished wait for this run.
		_IsFinished = false;
        _tableObjects.Capacity = GameRegistry.TableSet.Length;
        _tableObjects.Clear();

        for (int i = 0; i < GameRegistry.TableSet.Length; i++)
        {
            var table = GameRegistry.TableSet[i];
            // A table is kept only if it is non-null and no earlier entry has the same file name,
            // ignoring case. Otherwise a null placeholder holds the slot, so indexes stay aligned
            // with TableSet. For [Items, items, Skills] the list becomes [Items, null, Skills].
            if (table != null && _tableObjects.Find(it => string.Compare(it.FileName, table.FileName, System.StringComparison.OrdinalIgnoreCase) == 0) == null)
            {
                _tableObjects.Add(table);
            }
            else
            {
                _tableObjects.Add(null);
            }
        }

        // Placeholders are counted too, so with three entries the first table reports 1/3
        // progress.
        _loadingMaxCount = _tableObjects.Count();

        QueenLoading loadingObject = CommonObject<QueenLoading>.Object;
        loadingObject.SetViewActive(true);
        loadingObject.Progress = 0.0f;
        loadingObject.DoUpdate();

		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			App.UICamera2D.StartCoroutine(RequestEditorToRead());
		}
		else
		{
			RequestToRead();
		}
	}


	/// <summary>
	/// Reads one table per frame; a failure is logged and the loop moves on to the next index.
	/// </summary>
	private System.Collections.IEnumerator RequestEditorToRead()
	{
		for (int tag = 0; tag < _tableObjects.Count; tag++)
		{
			try
			{
                var table = _tableObjects[tag];
                byte[] bytes = CFile.ReadAllBytes("Assets/_ART/Dat/" + table.FileName + ".dat");
                RETURN_TAG_GAME_DATA(bytes, tag);
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogError("資料檔讀取錯誤：" + ex.Message);
			}
			yield return 0;
		}
	}


    private void RequestToRead()
    {
        // Issues every request at once; the index is passed as the tag so Callback can find the
        // table it belongs to.
        for (int tag = 0; tag < _tableObjects.Count; tag++)
        {
            var it = _tableObjects[tag];
            string filePath = "Dat/" + it.FileName + ".bin";
            ResourceStation.Instance.RequestToRead(ResourceType.FILE, filePath, this, tag);
        }
    }

    void IWWWObserver.Callback(DownloadingProcess process, int tag)
    {
        CommonFunction.DebugMsg(string.Format("finishURL={0}", process.url));

        // A failed download skips loading and progress, but a failure on the last tag still
        // starts DoReadFinish.
        if (process.error != null)
        {
            CommonFunction.DebugMsg(string.Format("{0} error!! {1}", Path.GetFileName(process.url), process.error));
            if (tag + 1 == _tableObjects.Count)
            {
                GameLaunchTask.Instance.StartCoroutine(DoReadFinish());
            }
            return;
        }

        try
        {
            byte[] data_bytes = null;
            CompressProcess.DecodeLzma(process.bytes, out data_bytes);

            var it = _tableObjects[tag];
            it.Load(data_bytes);
        }
        catch (System.Exception e)
        {
            CommonFunction.DebugError(string.Format("GameTableLoader error!! \n{0}\n{1}", e.Message, e.StackTrace));
        }

        QueenLoading loadingObject = CommonObject<QueenLoading>.Object;
        loadingObject.Progress = (float)(tag + 1) / (float)_loadingMaxCount;
        loadingObject.DoUpdate();

        // Completion follows the callback carrying the last index, not a count of finished
        // requests.
        if (tag + 1 == _tableObjects.Count)
        {
            GameLaunchTask.Instance.StartCoroutine(DoReadFinish());
        }
    }

    public bool IsFinished
    {
        get { return _IsFinished; }
    }

    private void RETURN_TAG_GAME_DATA(byte[] bytes, int tag)
    {
        CommonFunction.DebugMsg(string.Format("Finish Data File：{0}", _tableObjects[tag].FileName));
        // A null buffer returns here, skipping the load, the progress update and the last-index
        // check.
        if (bytes == null)
        {
            return;
        }

        try
        {
            var it = _tableObjects[tag];
            it.Load(bytes);

            QueenLoading loadingObject = CommonObject<QueenLoading>.Object;
            loadingObject.Progress = (float)(tag + 1) / (float)_loadingMaxCount;
            loadingObject.DoUpdate();
        }
        catch (System.Exception e)
        {
            CommonFunction.DebugError(string.Format("GameTableLoader error!! \n{0}\n{1}", e.Message, e.StackTrace));
        }

        if (tag + 1 == _tableObjects.Count)
        {
            GameLaunchTask.Instance.StartCoroutine(DoReadFinish());
        }
    }

    /// <summary>
    /// Shows full progress, then waits one second of scaled game time before hiding the view and
    /// setting IsFinished.
    /// </summary>
    private System.Collections.IEnumerator DoReadFinish()
    {
        QueenLoading loadingObject = CommonObject<QueenLoading>.Object;
        loadingObject.Progress = 1.0f;
        loadingObject.DoUpdate();

        yield return new WaitForSeconds(1f);

        loadingObject.SetViewActive(false);

        _IsFinished = true;
    }

    private static GameTableLoader _Instance = null;
    private int _loadingMaxCount = 0;
    private bool _IsFinished = false;
    private List<IGameTableLoadStrategy> _tableObjects = new List<IGameTableLoadStrategy>();
}
