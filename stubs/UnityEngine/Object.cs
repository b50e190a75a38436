// Stand-in for UnityEngine.Object: names, ids, "fake null" after Destroy, Destroy/Instantiate/Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// In Unity, Object.Equals(null) is true for a destroyed object, and the same holds here.
		/// </summary>
		static int _nextId;
		internal int _id = NextId();
		internal static int NextId() { return System.Threading.Interlocked.Increment(ref _nextId); }
		string _name;
		internal bool _destroyed;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return _id; }

		public override int GetHashCode() { return _id; }

		public override bool Equals(object other)
		{
			if (other == null) return !IsAlive(this);
			return ReferenceEquals(this, other);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = !IsAlive(a), bn = !IsAlive(b);
			if (an || bn) return an && bn && (ReferenceEquals(a, null) || ReferenceEquals(b, null) || ReferenceEquals(a, b));
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return IsAlive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored, so assets are destroyed like any other object. Unity
		/// refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		/// <summary>
		/// Does nothing in this stub. In Unity, the target is kept alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Cloner.Clone(original);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.LiveObjectsOfType(type, false))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EngineHost.LiveObjectsOfType(type, false)).ToArray();
		}
	}

	// Copies an object; for GameObjects and Components the whole tree, re-pointing references inside it.
	static class Cloner
	{
		public static Object Clone(Object original)
		{
			if (!Object.IsAlive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				Object copy = (Object)CloneMemberwise.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				copy._id = Object.NextId();
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcRoot, null, map);
			foreach (var pair in map)
				if (pair.Key is Component sc && !(sc is Transform))
					CopyFields(sc, (Component)pair.Value, map);
			root.name = srcRoot.name + "(Clone)";
			EngineHost.MakeLive(root);
			return map[original];
		}

		static readonly MethodInfo CloneMemberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go._activeSelf = src._activeSelf;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform st = src.transform, dt = go.transform;
			dt._localPosition = st._localPosition;
			dt._localRotation = st._localRotation;
			dt._localScale = st._localScale;
			if (parent != null) dt.AttachTo(parent);
			foreach (Component c in src._components)
			{
				if (c is Transform || !Object.IsAlive(c)) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go._components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st._children)
				CopyTree(child.gameObject, dt, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType)
					{
						if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					}
					// Plain values are copied as they stand. A field holding an instance of a
					// [Serializable] plain class is shared between the original and the clone,
					// unlike Unity, which gives the clone its own copy. Public fields of types
					// Unity does not serialize, such as Dictionary, are copied here too.
					f.SetValue(dst, Repoint(f.GetValue(src), map));
				}
			}
		}

		static object Repoint(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array arr)
			{
				Array copy = (Array)arr.Clone();
				if (typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Repoint(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Repoint(item, map));
				return copy;
			}
			return value;
		}
	}
}
