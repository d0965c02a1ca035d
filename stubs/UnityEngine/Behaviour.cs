// Stand-in for the game engine: Behaviour, MonoBehaviour, coroutines and the life cycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get { return on; }
			set { if (on == value) return; on = value; if (go != null && go.activeInHierarchy) Lifecycle.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCo(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Lifecycle.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCo((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine StartCo(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, root = routine, methodName = methodName };
			c.stack.Push(routine);
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Func<Coroutine, bool> which) { foreach (var c in EngineHost.coroutines.Where(c => c.owner == this && which(c)).ToArray()) c.Finish(); }

	}

	public partial class YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal object waitFor;
		internal float until;
		internal int frame = -1;

		internal void Finish() { done = true; EngineHost.coroutines.Remove(this); }
		internal bool Ready()
		{
			if (done || endOfFrame || frame == Time.frameCount) return false;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (waitFor is CustomYieldInstruction) return !((CustomYieldInstruction)waitFor).keepWaiting;
			// Any other yielded value, such as an AsyncOperation, resumes on the next frame here,
			// whereas Unity waits until the operation is done.
			return Time.time >= until;
		}
		internal void Advance()
		{
			frame = Time.frameCount; endOfFrame = false; waitFor = null; until = 0;
			while (!done)
			{
				var top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(); return; }
				if (done) return;
				if (!moved) { stack.Pop(); if (stack.Count == 0) { Finish(); return; } continue; }
				var cur = top.Current;
				if (cur is IEnumerator && !(cur is CustomYieldInstruction)) { stack.Push((IEnumerator)cur); continue; }
				if (cur is Coroutine && ((Coroutine)cur).done) continue;
				if (cur is WaitForSeconds) until = Time.time + ((WaitForSeconds)cur).seconds;
				else if (cur is WaitForEndOfFrame) endOfFrame = true;
				else waitFor = cur;
				return;
			}
		}
	}

	static partial class Lifecycle
	{
		static Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Find(Type t, string name)
		{
			var key = (t, name);
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (var b = t; b != null && m == null; b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			cache[key] = m;
			return m;
		}
		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			var m = Find(b.GetType(), name);
			if (m == null) return null;
			try
			{
				var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Every message that returns an IEnumerator, Awake included, runs as a coroutine
				// in this stub, while Unity does not run Awake as a coroutine.
				if (r is IEnumerator && b.go.activeInHierarchy) b.StartCoroutine((IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		// A component on an active object: Awake once, then OnEnable if enabled.
		internal static void Awaken(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken) { b.awoken = true; EngineHost.behaviours.Add(b); Call(b, "Awake"); }
			if (b.on && !b.onEnableCalled && b.go.activeInHierarchy && !b.destroyed) { b.onEnableCalled = true; Call(b, "OnEnable"); }
		}
		internal static void Disable(MonoBehaviour b, bool stopCoroutines)
		{
			if (stopCoroutines) b.StopAllCoroutines();
			if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
		}
		internal static void EnabledChanged(Behaviour c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (b.on) Awaken(b); else Disable(b, false);
		}
		internal static void HierarchyChanged(GameObject g, bool nowActive)
		{
			var all = g.Subtree(true).ToList();
			if (nowActive) { foreach (var o in all) if (o.activeInHierarchy) foreach (var c in o.components.ToArray()) Awaken(c); }
			else foreach (var o in all) foreach (var b in o.components.OfType<MonoBehaviour>().ToArray()) Disable(b, true);
		}
		internal static void Destroyed(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null) { Disable(b, true); if (b.awoken) Call(b, "OnDestroy"); EngineHost.behaviours.Remove(b); }
			c.destroyed = true;
		}
	}
}
