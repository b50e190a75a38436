// Stand-in for UnityEngine.Transform: the object tree (child order = attach order) and plain position math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == _parent) return;
			for (Transform t = newParent; t != null; t = t._parent)
				if (t == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = null;
			if (newParent != null) AttachTo(newParent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			EngineHost.ActivationChanged(gameObject, was);
		}

		internal void AttachTo(Transform p)
		{
			_parent = p;
			p._children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null) t = t._parent;
				return t;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		internal Transform FindDirect(string childName)
		{
			foreach (Transform c in _children)
				if (IsAlive(c) && c.gameObject.name == childName) return c;
			return null;
		}

		// A slash path walks down direct children; inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.FindDirect(part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Scale is applied per axis before the world rotation, and lossyScale is a plain
			// product of local scales. Under a rotated parent with non-uniform scale, this differs
			// from Unity's full matrix product.
			Vector3 w = rotation * Vector3.Scale(lossyScale, p);
			return position + w;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		// Moves along the object's own axes.
		public void Translate(Vector3 translation) { position += rotation * translation; }
	}
}
