// Stand-in for Unity's coroutines and yield instructions (null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, WWW, nested IEnumerator).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 here; Unity reports values in between while the
		/// operation runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal const int FixedPhase = 0, UpdatePhase = 1, EndOfFramePhase = 2;
		static readonly List<Coroutine> all = new List<Coroutine>();
		readonly MonoBehaviour owner;
		readonly string method;
		readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		float until;
		int frame;

		Coroutine(MonoBehaviour owner, IEnumerator routine, string method) { this.owner = owner; root = routine; this.method = method; stack.Push(routine); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, method);
			all.Add(c);
			c.Step();
			return c;
		}

		void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.Report(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator) { stack.Push((IEnumerator)wait); continue; }
				frame = Time.frameCount;
				if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
				all.Remove(this);	// resumed in the order they yielded, as Unity does: one started by another and yielding first goes on first
				all.Add(this);
				return;
			}
		}

		bool Ready(int phase)
		{
			if (wait is WaitForEndOfFrame) return phase == EndOfFramePhase;
			if (wait is WaitForFixedUpdate) return phase == FixedPhase && Time.frameCount > frame;
			if (phase != UpdatePhase) return false;
			if (wait is WaitForSeconds) return Time.time >= until - 1e-4f && Time.frameCount > frame;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is WWW) return ((WWW)wait).isDone;
			return Time.frameCount > frame;
		}

		internal static void Resume(int phase)
		{
			foreach (Coroutine c in all.ToArray())
			{
				if (c.done) continue;
				// Only destruction ends coroutines here; Unity also stops a script's coroutines
				// when its game object is deactivated.
				if (c.owner.destroyed || c.owner.gameObject.destroyed) { c.done = true; continue; }
				if (c.Ready(phase)) c.Step();
			}
			all.RemoveAll(c => c.done);
		}

		// Stops the owner's coroutines: all of them, or those started by method name, or the one running the given routine.
		internal static void Stop(MonoBehaviour owner, string method, IEnumerator routine)
		{
			foreach (Coroutine c in all)
				if (c.owner == (object)owner && ((method == null && routine == null) || (method != null && c.method == method) || (routine != null && c.root == routine)))
					c.done = true;
		}
	}
}
