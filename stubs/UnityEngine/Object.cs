// Stand-in for the game engine: Object, GameObject, Component, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId;
		internal bool destroyed, destroyQueued;
		int id = ++nextId;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { if (obj) EngineHost.QueueDestroy(obj, t); }
		/// <summary>
		/// Does nothing in this stub, whereas Unity marks the object so that it survives the next
		/// scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent, worldPositionStays, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, t => { t.position = position; t.rotation = rotation; }); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; }); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
	}


	public sealed partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool self = true, template;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false) { foreach (var t in types) AddComponent(t); }
		internal GameObject(string name, bool detached)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			if (!detached) EngineHost.roots.Add(this);
		}
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !template && !destroyed && (tr.parent == null ? EngineHost.roots.Contains(this) : tr.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !template && tr.root.gameObject != null && EngineHost.roots.Contains(tr.root.gameObject); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (self == value) return;
			var before = activeInHierarchy;
			self = value;
			if (InScene && EngineHost.frameStarted) EngineHost.Log((value ? "show " : "hide ") + EngineHost.PathOf(tr));
			if (before != activeInHierarchy) Lifecycle.HierarchyChanged(this, !before);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.name = name;
			components.Add(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform)) { if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform()); return tr; }
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
			if (activeInHierarchy) Lifecycle.Awaken(c);
			return c;
		}
		internal void ReplaceTransform(Transform n)
		{
			var old = tr;
			n.go = this; n.name = name;
			n.parentT = old.parentT; n.children = old.children;
			n.lp = old.lp; n.localRotation = old.localRotation; n.localScale = old.localScale;
			foreach (var ch in n.children) ch.parentT = n;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = n;
			components[components.IndexOf(old)] = n;
			tr = n;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !template) yield break;
			yield return this;
			foreach (var ch in tr.children.ToArray()) foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Subtree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
		/// <summary>
		/// Walks from this object up to the root and checks every object, active or not, while
		/// Unity's version without includeInactive returns components only from active objects.
		/// </summary>
		public T GetComponentInParent<T>() { for (var t = tr; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null && !c.Equals(null)) return c; } return default(T); }
		/// <summary>
		/// includeInactive is ignored, so components on inactive ancestors are always included;
		/// Unity leaves them out when the argument is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { var l = new List<T>(); for (var t = tr; t != null; t = t.parent) l.AddRange(t.gameObject.GetComponents<T>()); return l.ToArray(); }


		public static GameObject Find(string name) { return EngineHost.FindPath(name, name.Contains("/")); }
		/// <summary>
		/// A tag that is not defined gives null here, the same as a tag that no object carries,
		/// unlike Unity, which throws a UnityException for a tag missing from the project's tag
		/// list.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return EngineHost.SceneObjects(false).FirstOrDefault(g => g.tag == tag); }
	}

	public partial class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.tr; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return go.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
	}

	public partial class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		public virtual Vector3 localPosition { get { return lp; } set { EngineHost.Moved(this, lp, value); lp = value; } }
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (var t = p; t != null; t = t.parentT) if (t == this) return;
			var before = go.activeInHierarchy; var wasRoot = parentT == null;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			if (parentT != null) parentT.children.Remove(this); else EngineHost.roots.Remove(go);
			if (p != null) Link(p);
			else { parentT = null; if (!go.template) EngineHost.roots.Add(go); }
			if (worldPositionStays) { position = wp; rotation = wr; var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
			if (before != go.activeInHierarchy) Lifecycle.HierarchyChanged(go, !before);
			// A new object placed in the scene is shown.
			if (wasRoot && p != null && go.InScene && go.activeInHierarchy && EngineHost.frameStarted) EngineHost.Log("show " + EngineHost.PathOf(this));
		}
		// Hangs this transform under p; under a prefab's template the subtree is template too.
		internal void Link(Transform p)
		{
			parentT = p; p.children.Add(this);
			if (p.go.template) foreach (var g in go.Subtree(true)) g.template = true;
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part == "") continue;
				t = part == ".." ? t.parentT : t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		/// <summary>
		/// Multiplies the local scales axis by axis up the chain and ignores rotation. Unity
		/// derives lossyScale from the world matrix, so its result differs for a rotated child
		/// under a parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { var s = localScale; return parentT == null ? s : Vector3.Scale(parentT.lossyScale, s); } }
		public Quaternion rotation { get { return parentT == null ? localRotation : parentT.rotation * localRotation; } set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; } }
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { var l = Quaternion.Inverse(rotation) * (p - position); var s = lossyScale; return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z)); }
	}

	public partial class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchoredPosition { get { return lp; } set { lp = new Vector3(value.x, value.y, lp.z); } }
		public Vector3 anchoredPosition3D { get { return lp; } set { lp = value; } }
		public override Vector3 localPosition { get { var r = AnchorRef(); return new Vector3(lp.x + r.x, lp.y + r.y, lp.z); } set { var r = AnchorRef(); var n = new Vector3(value.x - r.x, value.y - r.y, value.z); EngineHost.Moved(this, lp, n); lp = n; } }
		Vector2 ParentSize() { var p = parentT as RectTransform; return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size; }
		// local position of the anchor reference point (pivot placed at the anchors), relative to the parent's pivot
		Vector2 AnchorRef()
		{
			var ps = ParentSize(); var p = parentT as RectTransform; var pp = p == null ? new Vector2(0.5f, 0.5f) : p.pivot;
			var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
			return new Vector2((a.x - pp.x) * ps.x, (a.y - pp.y) * ps.y);
		}
		public Rect rect
		{
			get
			{
				var ps = ParentSize(); var s = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
				// A root canvas is the screen over its scale factor, as the engine sizes it.
				var c = parentT is RectTransform ? null : GetComponent<Canvas>();
				if (c != null) s = ps / c.scaleFactor;
				return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
			}
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var ps = ParentSize(); int i = (int)axis;
			var sd = sizeDelta; sd[i] = size - (anchorMax[i] - anchorMin[i]) * (i == 0 ? ps.x : ps.y); sizeDelta = sd;
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
