/*
 * Downloads a texture from a URL with WWW and shows it as this UITexture's mainTexture. A request
 * starts from the inspector-set _texture on start, or when the texture property changes. Each
 * request stamps Time.time, stops this object's pooled coroutines and starts one download
 * coroutine. An attempt running longer than _timeoutPeriod seconds starts a retry, and an error
 * response sends the request again.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class UIWWWTexture : UITexture
{
	protected float _timeStamp;
	protected float _prevRecordTime;
	public WWW _www;
	protected bool _isInDownloadCoroutine;
	protected float _timeoutPeriod = 5.0f;    // 下載連線的逾時秒數

	// assign this in thy inspector
	public string _texture = string.Empty;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		if ( !string.IsNullOrEmpty(_texture) )
		{
			SendFileRequest(_texture);
		}
	}

	protected void SendFileRequest(string fileURL)
	{
		_timeStamp = Time.time;

		// The flag is cleared after stopping because a halted coroutine never resets it, and the
		// new one would otherwise wait forever in its opening loop.
		CoroutinePool.Instance.StopAllCoroutineEx ( this );
		_isInDownloadCoroutine = false;
		_www = null;

		CoroutinePool.Instance.StartCoroutineEx<string> ( CoroutineDownloadingTexture, fileURL );
	}

	protected IEnumerator CoroutineDownloadingTexture(string fileURL)
	{
		while (_isInDownloadCoroutine)
		{
			yield return null;
		}
		
		_isInDownloadCoroutine = true;

		float timeLeft = this._timeoutPeriod;    // 剩餘可連線時間

		_prevRecordTime = Time.time;

		_www = new WWW(fileURL); // specify URL of file

		float deltaTime = 0;

		while (_www != null && !_www.isDone)
		{
			deltaTime = Time.time - _prevRecordTime;
			_prevRecordTime = Time.time;
			// Counts down by frame time, so the 5-second default allows roughly 300 frames at 60
			// frames per second.
			timeLeft -= deltaTime;

			if (timeLeft <= 0) // 連線逾時，重試連線
			{
				_www = null;

				// The retry waits in its opening loop until this run clears the flag below. This
				// run then reports a null result, which OnTextureReturn ignores.
				CoroutinePool.Instance.StartCoroutineEx<string> ( CoroutineDownloadingTexture, fileURL );
				break;
			}


			yield return null;
		}

		// once we are here, download is done successfully or failed with error
		WWW finishedWWW = _www;
		_www = null;
		_isInDownloadCoroutine = false;
		OnTextureReturn(finishedWWW, _timeStamp);
	}

	public string texture
	{
		get	{ return _texture; }
		set
		{
			// An unchanged URL returns early, so no duplicate download starts and the shown
			// texture is not destroyed.
			if ( value == _texture )
				return;
			_texture = value;
			SendFileRequest(_texture);
			Destroy(mainTexture);
		}
	}

	void OnTextureReturn(WWW www, object arguments)
	{
		if (www == null)
		{
			return;
		}

		if (www.error != null)
		{
			SendFileRequest(_texture);
		}
		else
		{
			// When the passed stamp differs from _timeStamp, the new texture is destroyed and
			// mainTexture stays as it is.
			if ((float)arguments != _timeStamp)
			{
				Texture texture = www.texture;
				Destroy(texture);
				return;
			}

			Destroy(mainTexture);
			mainTexture = www.texture;
		}
	}
}
