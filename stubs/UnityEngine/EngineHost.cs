// The engine stand-in's own host API (not Unity's): the scene, the frame loop, scheduled work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
		static readonly Stopwatch _clock = Stopwatch.StartNew();
		static double _lastFrame;
		static bool _dirty, _quitSent;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		public static void Configure(string resourcesDir, string streamingAssetsDir, string persistentDir, string cacheDir, string dataDir)
		{
			Application._resourcesPath = resourcesDir;
			Application._streamingAssetsPath = streamingAssetsDir;
			Application._persistentDataPath = persistentDir;
			Application._temporaryCachePath = cacheDir;
			Application._dataPath = dataDir;
		}

		public static bool QuitRequested { get { return Application._quitRequested; } }

		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (GameObject go in _objects.ToArray())
					if (Object.IsAlive(go) && go.transform._parent == null) yield return go;
			}
		}

		internal static float RealTime { get { return (float)_clock.Elapsed.TotalSeconds; } }

		public static void Reset()
		{
			for (int pass = 0; pass < 3; pass++)
				foreach (GameObject go in Roots) DestroyNow(go);
			foreach (GameObject go in LiveGameObjects()) DestroyTree(go, false);
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroys.Clear();
			Resources.Clear();
			AssetBundle.UnloadAllBundles();
			PlayerPrefs.Clear();
			Application._quitRequested = false;
			_quitSent = false;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			_clock.Restart();
			_lastFrame = 0;
		}

		public static void Run(float seconds, int fps = 60)
		{
			var sw = Stopwatch.StartNew();
			double frameLength = 1.0 / Math.Max(1, fps);
			while (sw.Elapsed.TotalSeconds < seconds && !QuitRequested)
			{
				double start = sw.Elapsed.TotalSeconds;
				Frame();
				double left = frameLength - (sw.Elapsed.TotalSeconds - start);
				if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
			}
		}

		// One frame: Start for new behaviours, Update, coroutines, Invokes, LateUpdate, end-of-frame coroutines,
		// delayed Destroys; after Application.Quit, OnApplicationQuit once.
		public static void Frame()
		{
			double now = _clock.Elapsed.TotalSeconds;
			// Not capped, unlike Unity, which limits deltaTime to Time.maximumDeltaTime, so a long
			// stall gives one large step here.
			Time.deltaTime = (float)(now - _lastFrame) * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			_lastFrame = now;

			// No FixedUpdate, physics or OnGUI step runs in this frame, unlike Unity's player
			// loop.
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Runs(mb) && !mb._started)
				{
					mb._started = true;
					Messages.Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Runs(mb) && mb._started) Messages.Call(mb, "Update");
			StepCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Runs(mb) && mb._started) Messages.Call(mb, "LateUpdate");
			StepCoroutines(true);
			RunDestroys();
			if (_dirty) Compact();
			// Application.Quit only flags a request here: OnApplicationQuit goes out once at the
			// end of the frame and the scene stays loaded, whereas Unity then tears the scene down
			// with OnDisable and OnDestroy.
			if (Application._quitRequested && !_quitSent)
			{
				_quitSent = true;
				SendToAll("OnApplicationQuit");
			}
		}

		static bool Runs(MonoBehaviour mb)
		{
			return Object.IsAlive(mb) && mb._awoken && mb._enabled && mb.gameObject.activeInHierarchy;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
			_coroutines.RemoveAll(c => c._finished);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (!_invokes.Contains(e) || e.time > Time.time) continue;
				if (!Object.IsAlive(e.target))
				{
					_invokes.Remove(e);
					continue;
				}
				if (e.repeat > 0f) e.time += e.repeat;
				else _invokes.Remove(e);
				Messages.Call(e.target, e.method);
			}
		}

		static void RunDestroys()
		{
			foreach (var pair in _destroys.ToArray())
			{
				if (pair.Value > Time.time) continue;
				_destroys.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		static void Compact()
		{
			_objects.RemoveAll(o => o._destroyed);
			_behaviours.RemoveAll(b => b._destroyed);
			_dirty = false;
		}

		internal static void Register(GameObject go)
		{
			go._live = true;
			_objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject go in _objects.ToArray())
				if (Object.IsAlive(go)) yield return go;
		}

		internal static IEnumerable<Object> LiveObjectsOfType(Type type, bool includeInactive)
		{
			foreach (GameObject go in LiveGameObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go._components.ToArray())
					if (Object.IsAlive(c) && type.IsInstanceOfType(c)
						&& (includeInactive || !(c is Behaviour b) || b._enabled))
						yield return c;
			}
		}

		// A tree built outside the scene (a clone) joins it: registered, then woken object by object.
		internal static void MakeLive(GameObject root)
		{
			var all = new List<GameObject>();
			Gather(root.transform, all);
			foreach (GameObject go in all)
			{
				Register(go);
				foreach (Component c in go._components)
					if (c is MonoBehaviour mb) _behaviours.Add(mb);
			}
			if (root.activeInHierarchy) Wake(root, true);
		}

		static void Gather(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t._children) Gather(c, all);
		}

		internal static void ComponentAdded(Component c)
		{
			// Plays whenever added to an active object, whereas Unity starts it on its own only
			// when playOnAwake is set.
			if (c is ParticleSystem ps && c.gameObject.activeInHierarchy) ps.Play();
			if (!(c is MonoBehaviour mb)) return;
			_behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy)
			{
				mb._awoken = true;
				Messages.Call(mb, "Awake");
				if (mb._enabled && Object.IsAlive(mb) && c.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
			}
		}

		// Awake (once) and OnEnable, or OnDisable, down the part of the tree whose activeInHierarchy changed.
		static void Wake(GameObject go, bool active, bool root = false)
		{
			if ((!go._activeSelf && !root) || !go._live) return;
			foreach (Component c in go._components.ToArray())
			{
				if (c is ParticleSystem ps)
				{
					if (active) ps.Play();
					else ps.Stop();
				}
				if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
				if (active)
				{
					if (!mb._awoken)
					{
						mb._awoken = true;
						Messages.Call(mb, "Awake");
					}
					if (mb._enabled && Object.IsAlive(mb) && go.activeInHierarchy) Messages.Call(mb, "OnEnable");
				}
				else
				{
					if (mb._enabled && mb._awoken) Messages.Call(mb, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
				Wake(child.gameObject, active);
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || !go._live) return;
			if (now) Wake(go, true);
			else Wake(go, false, true);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.gameObject._live || !mb.gameObject.activeInHierarchy || !mb._awoken) return;
			Messages.Call(mb, mb._enabled ? "OnEnable" : "OnDisable");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			owner._coroutines.Add(c);
			_coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			_invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			_invokes.RemoveAll(e => e.target == target && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return _invokes.Exists(e => e.target == target && (method == null || e.method == method));
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject go)
			{
				if (go._live && go.activeInHierarchy) Wake(go, false, true);
				DestroyTree(go);
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb._awoken && mb._enabled && c.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
					mb.StopAllCoroutines();
					if (mb._awoken) Messages.Call(mb, "OnDestroy");
				}
				c._destroyed = true;
				c.gameObject._components.Remove(c);
				_dirty = true;
			}
			else
			{
				if (obj is AssetBundle ab) ab.Unload(false);
				obj._destroyed = true;
			}
		}

		static void DestroyTree(GameObject go, bool notify = true)
		{
			foreach (Transform child in go.transform._children.ToArray()) DestroyTree(child.gameObject, notify);
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (notify && mb._awoken && go._live) Messages.Call(mb, "OnDestroy");
				}
				c._destroyed = true;
			}
			go._destroyed = true;
			_dirty = true;
		}

		// Sent to every live behaviour on an active object, as Unity does when the app pauses or resumes
		// (the host calls SendToAll("OnApplicationPause", true/false)).
		public static void SendToAll(string message, object value = null)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Object.IsAlive(mb) && mb._awoken && mb.gameObject.activeInHierarchy) Messages.Send(mb, message, value);
		}
	}

	// Unity's message methods, found by name on the type or a base type (any access), most derived first.
	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> _cache = new Dictionary<(Type, string, bool), MethodInfo>();

		// Engine events take no argument; messages take none or one.
		static MethodInfo Find(Type type, string name, bool withArgument)
		{
			if (_cache.TryGetValue((type, name, withArgument), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= (withArgument ? 1 : 0) && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				if (found != null) break;
			}
			_cache[(type, name, withArgument)] = found;
			return found;
		}

		public static void Call(MonoBehaviour mb, string name) { Invoke(mb, Find(mb.GetType(), name, false), null); }

		public static bool Send(MonoBehaviour mb, string name, object value) { return Invoke(mb, Find(mb.GetType(), name, true), value); }

		static bool Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new[] { value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value };
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
