// Stand-in for the game engine: Time, Input, Debug, Application, Screen, SystemInfo, PlayerPrefs and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad, fixedTime;
		public static float timeScale = 1f, fixedDeltaTime = EngineHost.FrameTime;
		public static int frameCount;
		public static float smoothDeltaTime { get { return deltaTime; } }
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = 0; timeScale = 1f; frameCount = 0; }
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = EngineHost.FrameTime; deltaTime = EngineHost.FrameTime * timeScale; fixedDeltaTime = deltaTime;
			time += deltaTime; fixedTime = time; timeSinceLevelLoad += deltaTime; unscaledTime += unscaledDeltaTime; realtimeSinceStartup += unscaledDeltaTime;
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch { public int fingerId; public Vector2 position, deltaPosition; public TouchPhase phase; public int tapCount; }

	public static partial class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static List<Touch> touches = new List<Touch>();
		public static bool multiTouchEnabled = true;
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool anyKeyDown { get { return down.Count > 0; } }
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
		public static void LogException(Exception e) { Write("error: ", e); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void Assert(bool condition, object message = null) { if (!condition) Write("error: ", "Assertion failed " + message); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color), float d = 0) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 20, BlackBerryPlayer = 22 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

	public static partial class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachable; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0", bundleIdentifier = "com.example.tuner", identifier = "com.example.tuner", productName = "Tuner", companyName = "Example", unityVersion = "5.6";
		public static int targetFrameRate = 30;
		public static bool runInBackground;
		public static ApplicationInstallMode installMode = ApplicationInstallMode.Store;
		public static string persistentDataPath { get { var p = Path.Combine(Path.GetTempPath(), "tuner-data"); Directory.CreateDirectory(p); return p; } }
		public static string temporaryCachePath { get { return persistentDataPath; } }
		public static string dataPath { get { return EngineHost.ResourcesRoot; } }
		public static string streamingAssetsPath { get { return EngineHost.ResourcesRoot; } }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); EngineHost.Log("url " + url); }
		public static void Quit() { if (!EngineHost.Quit) { EngineHost.Quit = true; PlayerPrefs.Save(); EngineHost.Log("quit"); } }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		[Obsolete] public static string loadedLevelName { get { return EngineHost.LoadedScenes.LastOrDefault() ?? ""; } }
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
		public void DestroyPing() { }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public static partial class SystemInfo
	{
		public static string operatingSystem { get { return EngineHost.Platform == RuntimePlatform.IPhonePlayer ? "iOS 12.0" : "Android OS 8.0.0 / API-26"; } }
		public static DeviceType deviceType = DeviceType.Handheld;
		public static string deviceModel = "Stand-in device", deviceUniqueIdentifier = "0000", deviceName = "stand-in";
		public static int systemMemorySize = 2048, processorCount = Environment.ProcessorCount;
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

	public static partial class Random
	{
		static System.Random rng = new System.Random(1);
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static void InitState(int seed) { rng = new System.Random(seed); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class RangeAttribute : Attribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HeaderAttribute : Attribute { public string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed partial class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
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
	public partial struct Scene { public string name; public int buildIndex; public bool isLoaded; }
	public enum LoadSceneMode { Single, Additive }
	public static partial class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineHost.LoadedScenes.Add(sceneName); EngineHost.Log("scene " + sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene("#" + sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); return new AsyncOperation(); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { EngineHost.Log("unload scene " + sceneName); return new AsyncOperation(); }
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.LoadedScenes.LastOrDefault() ?? "Main", isLoaded = true }; }
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public partial class MonoPInvokeCallbackAttribute : System.Attribute { public MonoPInvokeCallbackAttribute(System.Type type) { } }
}
