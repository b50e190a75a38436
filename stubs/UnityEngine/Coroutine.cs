// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 here, whereas Unity reports progress climbing while the operation loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	// A running routine: a stack of enumerators (nested IEnumerator yields run as sub-routines).
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _root;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _finished;
		object _wait;
		int _yieldFrame;
		float _resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			_owner = owner;
			_root = root;
			_stack.Push(root);
		}

		internal bool WaitsForEndOfFrame { get { return _wait is WaitForEndOfFrame; } }

		internal void Stop()
		{
			_finished = true;
			_owner._coroutines.Remove(this);
		}

		// Whether the routine may take its next step now (in the per-frame phase or, for
		// WaitForEndOfFrame, in the end-of-frame phase).
		internal bool Ready(bool endOfFrame)
		{
			if (_finished) return false;
			if (_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= _yieldFrame) return false;
			if (_wait is WaitForSeconds) return Time.time >= _resumeTime;
			if (_wait is WWW w) return w.isDone;
			if (_wait is AsyncOperation op) return op.isDone;
			if (_wait is Coroutine c) return c._finished;
			return true;
		}

		internal void Step()
		{
			while (!_finished)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}
				_wait = cur;
				_yieldFrame = Time.frameCount;
				if (cur is WaitForSeconds ws) _resumeTime = Time.time + ws._seconds;
				return;
			}
		}
	}
}
