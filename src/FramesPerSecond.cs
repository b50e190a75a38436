/*
 * Measures frame rate over half-second windows and sends each result through ClientListener. It
 * also reports when the rate stays at or below LowFPS until a deadline, and later when it
 * recovers. Awake keeps a single Instance, and any extra copy disables and destroys itself.
 */
using UnityEngine;

public class FramesPerSecond : MonoBehaviour 
{
	public ushort LowFPS = 15;
	public float LowFPSInterval = 5;
	#region Instance
	public static FramesPerSecond Instance { get; private set; }
	void Awake()
	{
		if (Instance)
		{
			enabled = false;
			Destroy(this);
			return;
		}

		Instance = this;
	}
	#endregion

	void Start()
	{
		_timeCD = Interval;
	}

	void OnDestroy()
	{
		if (this != Instance)
		{
			return;
		}

		Instance = null;
	}

	public float fps
	{
		get { return _fps; }
	}

	private float _seconds;
	private int _frames;
	private float _timeCD;
	private float _fps;
	private float _timeLowFPS = 5;

	public const float Interval = 0.5f;

	void Update()
	{
		_timeCD -= Time.deltaTime;

		// Adds this frame's rate scaled by timeScale, and the window average divides by the frame
		// count: 30 frames of 1/60 s sum to 1800, giving fps 60.
		_seconds += Time.timeScale / Time.deltaTime;
		_frames += 1;

		if (_timeCD <= 0)
		{
			_fps = _seconds / _frames;
			_timeCD = 0.5f;
			_seconds = 0;
			_frames = 0;

			CommonObject<ClientListener>.Object.Send(GameObserver.FPS_VALUE);
			DetecteLowFPS();
		}
	}

	void DetecteLowFPS()
	{
		// _timeLowFPS states: 0 is idle, so the next check arms a deadline; a positive value is
		// the deadline; a negative value means low was reported.
		if (_timeLowFPS == 0)
		{
			_timeLowFPS = Time.realtimeSinceStartup + LowFPSInterval;
		}
		else if (_timeLowFPS < 0)
		{
			if (_fps > LowFPS)
			{
				_timeLowFPS = 0;
				CommonObject<ClientListener>.Object.Send(GameObserver.FPS_LOW_TO_NORMAL);
			}
		}
		else
		{
			if (Time.realtimeSinceStartup >= _timeLowFPS)
			{
				_timeLowFPS = -1;
				CommonObject<ClientListener>.Object.Send(GameObserver.FPS_LOW);
			}
			else
			{
				if (fps > LowFPS && _timeLowFPS != 0)
				{
					_timeLowFPS = 0;
				}
			}
		}
	}
}
