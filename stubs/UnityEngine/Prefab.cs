// Stand-in for the game engine: Resources.Load of the files under Resources/ (prefab text files, text assets, blank art) and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
	public static partial class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { cache.Clear(); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (cache.TryGetValue(path, out o) && o && type.IsInstanceOfType(o)) return o;
			var file = Path.Combine(EngineHost.ResourcesRoot, path);
			var dir = Path.GetDirectoryName(file);
			var other = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Where(f => !f.EndsWith(".prefab")).OrderBy(f => f).FirstOrDefault() : null;
			if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(file + ".prefab")) o = Prefab.Parse(file + ".prefab", Path.GetFileName(path));
			else if (type == typeof(AudioClip) && other != null && other.EndsWith(".wav")) o = AudioClip.FromWav(other);
			else if ((type == typeof(TextAsset) || type == typeof(Object)) && other != null) o = new TextAsset(File.ReadAllBytes(other));
			else if (type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) o = (Object)Activator.CreateInstance(type, true);
			if (o == null) return null;
			if (!(o is GameObject)) o.name = Path.GetFileName(path);
			return cache[path] = o;
		}
	}

	public partial class TextAsset : Object
	{
		byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}
	public partial class Texture : Object { public int width = 1, height = 1; }
	public partial class Texture2D : Texture
	{
		Color[] pixels = new Color[1];
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		/// <summary>
		/// format and mipmap are ignored here, as is linear in the next constructor; only the size
		/// takes effect, and the pixels start as default colors.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i]; }
		/// <summary>
		/// Does nothing here, because the pixels stay only in the array; Unity uploads them to the
		/// GPU.
		/// </summary>
		public void Apply() { }
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public partial class Sprite : Object { public Texture2D texture = new Texture2D(); public Rect rect = new Rect(0, 0, 1, 1); }
	public partial class Font : Object { }
	public partial class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetTexture(string name, Texture value) { textures[name] = value; }
	}
	public partial class BoxCollider : Component { public Vector3 size = Vector3.one; }

	static partial class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			var map = new Dictionary<Object, Object>();
			if (src == null)
			{
				var o = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, o, map);
				o.name = original.name + "(Clone)";
				return o;
			}
			var root = Build(src, map);
			foreach (var kv in map.ToArray()) if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			foreach (var kv in map) if (kv.Key is Component && ((Component)kv.Key).sceneRefs != null) Prefab.ResolveSceneRefs((Component)kv.Key, (Component)kv.Value);
			root.name = src.name + "(Clone)";
			if (parent != null) root.tr.Link(parent);
			else EngineHost.roots.Add(root);
			if (place != null) place(root.tr);
			else if (parent != null && worldPositionStays) root.tr.position = src.tr.position;
			if (root.activeInHierarchy) Lifecycle.HierarchyChanged(root, true);
			return original is GameObject ? root : map[original];
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, true) { self = src.self, tag = src.tag, layer = src.layer };
			map[src] = g;
			if (src.tr is RectTransform)
			{
				g.ReplaceTransform(new RectTransform());
				RectTransform a = (RectTransform)src.tr, b = (RectTransform)g.tr;
				b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax; b.pivot = a.pivot; b.sizeDelta = a.sizeDelta;
			}
			g.tr.lp = src.tr.lp; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			map[src.tr] = g.tr;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				map[c] = n;
			}
			foreach (var ch in src.tr.children) Build(ch.go, map).tr.Link(g.tr);
			return g;
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
		static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(object) && !core.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))))
						f.SetValue(to, Value(f.GetValue(from), map));
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (IsEngineType(t) && t.IsValueType)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is Object) { Object m; return map.TryGetValue((Object)v, out m) ? m : v; }
			if (t.IsPrimitive || t.IsEnum || v is string || (IsEngineType(t) && t.IsValueType)) return v;
			if (v is Array)
			{
				var a = (Array)v; var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) n.Add(Value(x, map));
				return n;
			}
			if (v is UnityEventBase)
			{
				var n = (UnityEventBase)Activator.CreateInstance(t, true);
				foreach (var p in ((UnityEventBase)v).persistent) n.persistent.Add(new PersistentCall { target = (Object)Value(p.target, map), method = p.method, argument = p.argument, hasArgument = p.hasArgument });
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}

	public partial class Component
	{
		internal List<KeyValuePair<MemberInfo, string>> sceneRefs;
	}

	// Prefab text: one object per line, two spaces of indentation per level; "Name | Component | Component(field=value, ...) | inactive".
	static partial class Prefab
	{
		class Pending { public Component target; public MemberInfo member; public string value; public int line; }

		internal static GameObject Parse(string file, string rootName)
		{
			GameObject root = null;
			var stack = new List<GameObject>();
			var pending = new List<Pending>();
			var lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++)
			{
				var line = lines[n];
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int depth = (line.Length - line.TrimStart(' ').Length) / 2;
				var parts = Split(line.Trim(), '|');
				var g = new GameObject(parts[0].Trim(), true) { template = true };
				if (root == null) root = g;
				else
				{
					if (depth < 1 || depth > stack.Count) throw new FormatException(file + ":" + (n + 1) + ": bad indentation");
					g.tr.Link(stack[depth - 1].tr);
				}
				stack.RemoveRange(Math.Min(depth, stack.Count), stack.Count - Math.Min(depth, stack.Count));
				stack.Add(g);
				foreach (var raw in parts.Skip(1))
				{
					var part = raw.Trim();
					if (part == "inactive") { g.self = false; continue; }
					int open = part.IndexOf('(');
					var typeName = (open < 0 ? part : part.Substring(0, open)).Trim();
					var type = FindType(typeName, typeof(Component));
					if (type == null) throw new FormatException(file + ":" + (n + 1) + ": unknown component " + typeName);
					var c = g.GetComponent(type) ?? g.AddComponent(type);
					if (open < 0) continue;
					foreach (var arg in Split(part.Substring(open + 1, part.LastIndexOf(')') - open - 1), ','))
					{
						if (arg.Trim().Length == 0) continue;
						int eq = arg.IndexOf('=');
						var field = arg.Substring(0, eq).Trim();
						var member = (MemberInfo)FindField(type, field) ?? type.GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						if (member == null) throw new FormatException(file + ":" + (n + 1) + ": " + typeName + " has no " + field);
						pending.Add(new Pending { target = c, member = member, value = arg.Substring(eq + 1).Trim(), line = n + 1 });
					}
				}
			}
			if (root == null) throw new FormatException(file + ": empty prefab");
			foreach (var p in pending)
			{
				try
				{
					// A value starting with "@/" is kept as a path into the scene rather than the
					// prefab and bound each time the prefab is instantiated, through
					// ResolveSceneRefs called from Cloner.Clone. Unity prefab assets cannot hold
					// references to scene objects at all.
					if (p.value.StartsWith("@/")) { (p.target.sceneRefs = p.target.sceneRefs ?? new List<KeyValuePair<MemberInfo, string>>()).Add(new KeyValuePair<MemberInfo, string>(p.member, p.value.Substring(1))); continue; }
					var type = MemberType(p.member);
					if (typeof(UnityEventBase).IsAssignableFrom(type))
					{
						var ev = (UnityEventBase)Get(p.target, p.member);
						if (ev == null) Set(p.target, p.member, ev = (UnityEventBase)Activator.CreateInstance(type, true));
						var v = p.value.StartsWith("[") ? Split(p.value.Substring(1, p.value.Length - 2), ',') : new List<string> { p.value };
						foreach (var call in v) ev.persistent.Add(Call(call.Trim(), root));
					}
					else Set(p.target, p.member, Value(p.value, type, root));
				}
				catch (Exception e) when (!(e is FormatException)) { throw new FormatException(file + ":" + p.line + ": " + p.member.Name + "=" + p.value + ": " + e.Message, e); }
			}
			return root;
		}

		internal static void ResolveSceneRefs(Component from, Component to)
		{
			to.sceneRefs = from.sceneRefs;
			foreach (var r in from.sceneRefs)
			{
				var g = EngineHost.FindPath(r.Value, true);
				if (g == null) Debug.LogWarning("prefab reference not found in the scene: " + r.Value);
				else Set(to, r.Key, As(g, MemberType(r.Key)));
			}
		}

		static PersistentCall Call(string s, GameObject root)
		{
			// @path:Type.Method or @path:Type.Method(arg)
			int colon = s.IndexOf(':'), open = s.IndexOf('(', colon);
			var target = Ref(s.Substring(1, colon - 1), root);
			var tm = (open < 0 ? s.Substring(colon + 1) : s.Substring(colon + 1, open - colon - 1)).Trim();
			int dot = tm.LastIndexOf('.');
			var typeName = tm.Substring(0, dot);
			var pc = new PersistentCall { method = tm.Substring(dot + 1) };
			pc.target = typeName == "GameObject" ? (Object)target : target.GetComponent(FindType(typeName, typeof(Component)) ?? typeof(void));
			if (pc.target == null) throw new FormatException("no " + typeName + " on " + s);
			if (open >= 0)
			{
				var a = s.Substring(open + 1, s.LastIndexOf(')') - open - 1).Trim();
				if (a.Length > 0) { pc.hasArgument = true; pc.argument = a.StartsWith("\"") ? Unquote(a) : a == "true" || a == "false" ? (object)(a == "true") : double.Parse(a, CultureInfo.InvariantCulture); }
			}
			return pc;
		}

		static GameObject Ref(string path, GameObject root)
		{
			var t = path.Length == 0 ? root.tr : root.tr.Find(path);
			if (t == null) throw new FormatException("no object @" + path);
			return t.go;
		}

		static object As(GameObject g, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject))) return g;
			if (typeof(Transform).IsAssignableFrom(type)) return g.tr;
			var c = g.GetComponent(type);
			if (c == null) throw new FormatException(g.name + " has no " + type.Name);
			return c;
		}

		static object Value(string s, Type type, GameObject root)
		{
			if (s == "null") return null;
			if (s.StartsWith("@")) return As(Ref(s.Substring(1), root), type);
			if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
			if (s.StartsWith("\"")) return Convert(Unquote(s), type);
			if (s.StartsWith("["))
			{
				var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = Split(s.Substring(1, s.Length - 2), ',').Where(x => x.Trim().Length > 0).Select(x => Value(x.Trim(), elem, root)).ToList();
				if (type.IsArray) { var a = Array.CreateInstance(elem, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var l = (IList)Activator.CreateInstance(type);
				foreach (var x in items) l.Add(x);
				return l;
			}
			if (s.StartsWith("("))
			{
				var f = Split(s.Substring(1, s.Length - 2), ',').Select(x => float.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
				float F(int i) { return i < f.Length ? f[i] : 0f; }
				if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
				if (type == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
				if (type == typeof(Quaternion)) return f.Length == 4 ? new Quaternion(F(0), F(1), F(2), F(3)) : Quaternion.Euler(F(0), F(1), F(2));
				if (type == typeof(Color)) return new Color(F(0), F(1), F(2), f.Length > 3 ? F(3) : 1f);
				if (type == typeof(Color32)) return new Color32((byte)F(0), (byte)F(1), (byte)F(2), (byte)(f.Length > 3 ? F(3) : 255));
				if (type == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
				throw new FormatException("no tuple for " + type.Name);
			}
			if (type.IsEnum) return char.IsDigit(s[0]) || s[0] == '-' ? Enum.ToObject(type, int.Parse(s)) : Enum.Parse(type, s.Replace('+', ','));
			if (s == "true" || s == "false") return Convert(s == "true", type);
			double d;
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return Convert(d, type);
			return Convert(s, type);
		}

		static object Convert(object v, Type type)
		{
			if (type == typeof(object) || type.IsInstanceOfType(v)) return v;
			return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
		}

		static string Unquote(string s)
		{
			var b = new StringBuilder();
			for (int i = 1; i < s.Length - 1; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length - 1) { i++; b.Append(s[i] == 'n' ? '\n' : s[i] == 't' ? '\t' : s[i]); }
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		// Splits at the separator outside quotes, parentheses and brackets.
		static List<string> Split(string s, char sep)
		{
			var r = new List<string>();
			int depth = 0, start = 0; bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; }
				else if (c == '"') quoted = true;
				else if (c == '(' || c == '[') depth++;
				else if (c == ')' || c == ']') depth--;
				else if (c == sep && depth == 0) { r.Add(s.Substring(start, i - start)); start = i + 1; }
			}
			r.Add(s.Substring(start));
			return r;
		}

		static Dictionary<string, Type> types;
		internal static Type FindType(string name, Type baseType)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
					.Where(t => typeof(Object).IsAssignableFrom(t)).ToList();
				Func<Type, int> rank = t => t.Namespace == "UnityEngine" ? 0 : t.Namespace == "UnityEngine.UI" ? 1 : t.Namespace == null ? 2 : 3;
				foreach (var t in all.OrderByDescending(rank)) { types[t.Name] = t; types[t.FullName] = t; }
			}
			Type r;
			return types.TryGetValue(name, out r) && baseType.IsAssignableFrom(r) ? r : null;
		}

		static FieldInfo FindField(Type t, string name)
		{
			for (; t != null; t = t.BaseType) { var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); if (f != null) return f; }
			return null;
		}
		static Type MemberType(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }
		static object Get(object o, MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).GetValue(o) : ((PropertyInfo)m).GetValue(o); }
		static void Set(object o, MemberInfo m, object v) { if (m is FieldInfo) ((FieldInfo)m).SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }
	}
}
