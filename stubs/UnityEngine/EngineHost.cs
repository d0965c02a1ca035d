// Stand-in for the game engine: the host's control of the player loop, the scene and the text trace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		public static string ResourcesRoot = FindResources();
		public static string PrefsFile;
		public static string MicrophoneWav;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static string HttpRedirect;
		public static NetworkReachability InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool TraceToConsole;
		public static List<string> Trace = new List<string>();
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> LoadedScenes = new List<string>();
		public static bool Quit;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static bool frameStarted;
		static Action resetHooks;
		internal static void OnReset(Action a) { resetHooks += a; }

		static string FindResources()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return Path.Combine(d.FullName, "Resources");
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		}

		public static void Log(string line)
		{
			Trace.Add(line);
			if (TraceToConsole) Console.WriteLine(line);
		}

		// "<kind> <path>: <value>" for a change on an object shown in the running scene.
		internal static void LogChange(Component c, string kind, string value)
		{
			if (frameStarted && c.go != null && c.go.activeInHierarchy) Log(kind + " " + PathOf(c.transform) + ": " + value);
		}

		public static void Reset()
		{
			// The old scene ends: OnDisable and OnDestroy run, and its objects compare equal to null.
			foreach (var r in roots.ToArray()) DestroyNow(r);
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
			Trace.Clear(); OpenedUrls.Clear(); LoadedScenes.Clear();
			Quit = false; frameStarted = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset();
			if (resetHooks != null) resetHooks();
		}

		public static void Step()
		{
			frameStarted = true;
			Time.Advance();
			Input.NextFrame();
			foreach (var b in Live()) if (!b.started && b.onEnableCalled) { b.started = true; Lifecycle.Call(b, "Start"); }
			// FixedUpdate runs exactly once per Step, after Start and before Update. Unity instead
			// runs it on its own fixed timestep, so it can run zero, one or several times in a
			// frame.
			foreach (var b in Live()) if (b.started && b.onEnableCalled) Lifecycle.Call(b, "FixedUpdate");
			foreach (var b in Live()) if (b.started && b.onEnableCalled) Lifecycle.Call(b, "Update");
			foreach (var c in coroutines.ToArray()) if (c.Ready()) c.Advance();
			foreach (var b in Live()) if (b.started && b.onEnableCalled) Lifecycle.Call(b, "LateUpdate");
			foreach (var c in coroutines.ToArray()) if (!c.done && c.endOfFrame) c.Advance();
			foreach (var d in destroyQueue.ToArray()) if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}
		static IEnumerable<MonoBehaviour> Live() { return behaviours.ToArray().Where(b => !b.destroyed); }

		public static void Run(float seconds)
		{
			for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); i < n && !Quit; i++) Step();
		}

		// The interactable T at path, or null with a "<verb> <path>: ..." line saying why not.
		internal static T Interactable<T>(string verb, string path, string what) where T : Selectable
		{
			var g = FindPath(path, false);
			var c = g == null ? null : g.GetComponent<T>();
			if (c == null || !c.IsInteractable()) { Log(verb + " " + path + ": " + (g == null ? "not found" : "no active " + what)); return null; }
			return c;
		}

		public static bool PressButton(string path)
		{
			var b = Interactable<Button>("press", path, "button");
			if (b == null) return false;
			Log("press " + path);
			b.onClick.Invoke();
			return true;
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		internal static void QueueDestroy(Object o, float t)
		{
			if (o.destroyQueued) return;
			o.destroyQueued = true;
			destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			var c = o as Component;
			if (c is Transform) g = c.go;
			if (g != null)
			{
				var all = g.Subtree(true).ToList();
				foreach (var x in all) foreach (var b in x.components.OfType<MonoBehaviour>().ToArray()) Lifecycle.Disable(b, true);
				foreach (var x in all) { foreach (var k in x.components.ToArray()) Lifecycle.Destroyed(k); x.destroyed = true; }
				if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr); else roots.Remove(g);
			}
			else if (c != null) { Lifecycle.Destroyed(c); if (c.go != null) c.go.components.Remove(c); }
			else o.destroyed = true;
		}

		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) { return roots.ToArray().SelectMany(r => r.Subtree(includeInactive)); }

		public static string PathOf(Transform t) { return t.parentT == null ? t.name : PathOf(t.parentT) + "/" + t.name; }

		// "A/B/C" matches an object C whose parent is B whose parent is A; a leading "/" asks A to be a root.
		internal static GameObject FindPath(string path, bool includeInactive)
		{
			bool rooted = path.StartsWith("/");
			var parts = path.Trim('/').Split('/');
			foreach (var g in SceneObjects(includeInactive))
			{
				var t = g.tr; int i = parts.Length - 1;
				while (t != null && i >= 0 && t.name == parts[i]) { t = t.parentT; i--; }
				if (i < 0 && (!rooted || t == null)) return g;
			}
			return null;
		}
	}
}
