// Stand-in for the game engine: Time, Input, Debug, Application, Screen, SystemInfo, PlayerPrefs and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float time, deltaTime, unscaledTime, realtimeSinceStartup;
		public static float timeScale = 1f, fixedDeltaTime = EngineHost.FrameTime;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = unscaledTime = realtimeSinceStartup = 0; timeScale = 1f; frameCount = 0; }
		internal static void Advance()
		{
			frameCount++;
			deltaTime = EngineHost.FrameTime * timeScale; fixedDeltaTime = deltaTime;
			time += deltaTime; unscaledTime += EngineHost.FrameTime; realtimeSinceStartup += EngineHost.FrameTime;
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch { public Vector2 position, deltaPosition; public TouchPhase phase; }

	public static partial class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKey(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetMouseButtonDown(int b) { return down.Contains(KeyCode.Mouse0 + b); }
		public static bool GetMouseButton(int b) { return down.Contains(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return up.Contains(KeyCode.Mouse0 + b); }
		internal static void Press(KeyCode k) { queued.Add(k); }
		internal static void NextFrame() { up = down; down = queued; queued = new HashSet<KeyCode>(); }
		internal static void Reset() { queued.Clear(); down.Clear(); up.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public static partial class Debug
	{
		public static bool isDebugBuild = false;
		static void Write(string prefix, object message) { EngineHost.Log(prefix + (message == null ? "Null" : message.ToString())); if (!EngineHost.TraceToConsole) Console.WriteLine(prefix + message); }
		public static void Log(object message) { Write("log: ", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { EngineHost.Log("error: " + e.GetType().Name + ": " + e.Message); Console.WriteLine(e); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 20, BlackBerryPlayer = 22 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static partial class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachable; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static string version = "1.0";
		public static int targetFrameRate = 30;
		public static string persistentDataPath { get { var p = Path.Combine(Path.GetTempPath(), "tuner-data"); Directory.CreateDirectory(p); return p; } }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); EngineHost.Log("url " + url); }
		public static void Quit() { if (!EngineHost.Quit) { EngineHost.Quit = true; EngineHost.Log("quit"); } }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public static partial class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public static partial class Screen
	{
		public static int width = 1080, height = 1920;
		public static float dpi = 420f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool fullScreen = true, autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	// Asks the host's device: only Build.VERSION.SDK_INT is known (EngineHost.AndroidSdkLevel).
	public static partial class AndroidJNI
	{
		public static IntPtr FindClass(string name) { return (IntPtr)1; }
		public static IntPtr GetStaticFieldID(IntPtr cls, string name, string sig) { return (IntPtr)(name == "SDK_INT" ? 1 : 0); }
		public static int GetStaticIntField(IntPtr cls, IntPtr field) { return field == (IntPtr)1 ? EngineHost.AndroidSdkLevel : 0; }
	}
	public static partial class EngineHost { public static int AndroidSdkLevel = 26; }

	// Sends nothing: done at once with a short time while the host says the internet is reachable, never done otherwise.
	public sealed partial class Ping
	{
		public readonly string ip;
		public Ping(string address) { ip = address; }
		public bool isDone { get { return EngineHost.InternetReachable != NetworkReachability.NotReachable; } }
		public int time { get { return isDone ? 20 : -1; } }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public static partial class SystemInfo
	{
		public static string operatingSystem { get { return EngineHost.Platform == RuntimePlatform.IPhonePlayer ? "iOS 12.0" : "Android OS 8.0.0 / API-26"; } }
		public static DeviceType deviceType = DeviceType.Handheld;
		public static string deviceModel = "Stand-in device", deviceUniqueIdentifier = "0000", deviceName = "stand-in";
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, object> values;
		internal static void Reset() { values = null; }
		static Dictionary<string, object> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (EngineHost.PrefsFile != null && File.Exists(EngineHost.PrefsFile))
				foreach (var line in File.ReadAllLines(EngineHost.PrefsFile))
				{
					var p = line.Split(new[] { '\t' }, 3);
					if (p.Length < 3) continue;
					var v = p[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
					values[p[1]] = p[0] == "int" ? (object)int.Parse(v) : p[0] == "float" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
				}
			return values;
		}
		static T Get<T>(string key, T def) { object v; return Values().TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values()[key] = value; }
		public static void SetFloat(string key, float value) { Values()[key] = value; }
		public static void SetString(string key, string value) { Values()[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); }
		public static void DeleteAll() { Values().Clear(); }
		public static void Save()
		{
			if (EngineHost.PrefsFile == null) return;
			File.WriteAllLines(EngineHost.PrefsFile, Values().Select(kv => (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + kv.Key + "\t"
				+ (kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString().Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"))));
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class RangeAttribute : Attribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
		public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public static partial class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineHost.LoadedScenes.Add(sceneName); EngineHost.Log("scene " + sceneName); }
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public partial class MonoPInvokeCallbackAttribute : System.Attribute { public MonoPInvokeCallbackAttribute(System.Type type) { } }
}
