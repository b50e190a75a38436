// Stand-in for Unity's built-in components (camera, audio, colliders, renderers, particles, animation); they keep state, nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The first live, enabled camera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Object o in EngineHost.LiveObjectsOfType(typeof(Camera), false))
					return (Camera)o;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get { return Array.ConvertAll(Object.FindObjectsOfType(typeof(Camera)), o => (Camera)o); }
		}

		public float aspect { get; set; } = Screen.width / (float)Screen.height;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 1f;

		public void ResetAspect() { aspect = Screen.width / (float)Screen.height; }

		// An orthographic view centred on the camera, orthographicSize world units from centre to top edge.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			return new Vector3((local.x / halfWidth + 1f) * 0.5f * Screen.width, (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	// Plays nothing.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	// Plays while its object is active: for ever when looping, else to the end of the current cycle of `duration` seconds.
	public sealed class ParticleSystem : Component
	{
		float _startedAt = -1f, _endsAt;
		bool _loop = true;

		public float duration { get; set; } = 5f;

		public bool loop
		{
			get { return _loop; }
			set
			{
				if (_loop && !value && _startedAt >= 0f)
					_endsAt = _startedAt + duration * Math.Max(1f, (float)Math.Ceiling((Time.time - _startedAt) / duration));
				_loop = value;
			}
		}

		public bool isPlaying { get { return _startedAt >= 0f && (_loop || Time.time < _endsAt); } }

		internal void Play()
		{
			_startedAt = Time.time;
			_endsAt = _startedAt + duration;
		}

		internal void Stop() { _startedAt = -1f; }
	}

	// Holds no clips: nothing is listed and nothing plays.
	public sealed class Animation : Behaviour, IEnumerable
	{
		public bool IsPlaying(string name) { return false; }

		public IEnumerator GetEnumerator() { return new AnimationState[0].GetEnumerator(); }
	}

	public sealed class AnimationState
	{
		public string name { get; set; }
	}

	public class ScriptableObject : Object
	{
	}

	// Immediate-mode GUI: nothing is drawn and no button is ever pressed.
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static string TextArea(Rect position, string text) { return text; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public sealed class GUISkin : Object
	{
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }

		public static int GetRuntimeMemorySize(Object o) { return o is Texture t ? t.width * t.height * 4 : 0; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
