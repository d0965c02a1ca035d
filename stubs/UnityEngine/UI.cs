// Stand-in for the game engine's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): components keep their values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// A call stored with the object (prefab "onClick=@path:Type.Method(arg)"): target component, method and an optional fixed argument.
	public partial class PersistentCall
	{
		public Object target;
		public string method;
		public object argument;
		public bool hasArgument;
	}

	public abstract partial class UnityEventBase
	{
		internal List<PersistentCall> persistent = new List<PersistentCall>();
		internal List<Delegate> listeners = new List<Delegate>();
		internal void Fire(object[] args)
		{
			foreach (var p in persistent.ToArray())
			{
				if (!p.target) continue;
				var ms = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == p.method).ToArray();
				var m = ms.FirstOrDefault(x => x.GetParameters().Length == (p.hasArgument ? 1 : args.Length)) ?? ms.FirstOrDefault();
				if (m == null) { Debug.LogError("missing method " + p.method + " on " + p.target); continue; }
				var a = m.GetParameters().Length == 0 ? null : p.hasArgument ? new[] { Convert.ChangeType(p.argument, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) } : args;
				try { m.Invoke(p.target, a); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			foreach (var l in listeners.ToArray()) l.DynamicInvoke(args);
		}
	}
	[Serializable] public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { Fire(new object[0]); }
	}
	[Serializable] public abstract partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
	}
}

namespace UnityEngine
{
	public sealed partial class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
	}
	public sealed partial class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
	public partial struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;
	}
}

namespace UnityEngine.EventSystems
{
	public abstract partial class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void Start() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
	public partial class EventSystem : UIBehaviour { }
	public partial class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, delta, pressPosition, scrollDelta;
	}
	public partial struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public Vector2 screenPosition;
	}
	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public abstract partial class BaseRaycaster : UIBehaviour { public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList); }
}

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;
		public bool raycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public virtual Material materialForRendering { get { return material; } }
		/// <summary>
		/// Returns null here, while Unity's Graphic falls back to its shared white texture.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { var c = GetComponentInParent<Canvas>(); return c == null ? null : c.rootCanvas; } }
		/// <summary>
		/// Empty in this stub, so nothing is scheduled, whereas Unity marks the graphic so its mesh
		/// is rebuilt.
		/// </summary>
		public virtual void SetVerticesDirty() { }
		protected virtual void UpdateGeometry() { }
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var r = rectTransform == null ? new Rect() : rectTransform.rect; vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, Vector2.zero); vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, Vector2.one); vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
			vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
		}
	}
	public abstract partial class MaskableGraphic : Graphic { public bool maskable = true; }

	public partial class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public Font font;
		public virtual string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				// Where Unity marks the text's vertices and layout dirty, this stub only records
				// the change in the host log, and only when the value differs.
				EngineHost.LogChange(this, "text", value);
			}
		}
	}

	public partial class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
		/// <summary>
		/// With no sprite this gives null, unlike Unity's Image, which then returns the material's
		/// texture or the white texture.
		/// </summary>
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
	}

	public partial class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public virtual bool IsInteractable()
		{
			if (!m_Interactable || !IsActive()) return false;
			for (var t = transform; t != null; t = t.parent) foreach (var g in t.GetComponents<CanvasGroup>()) { if (!g.interactable) return false; if (g.ignoreParentGroups) return true; }
			return true;
		}
	}
	public partial class Button : Selectable
	{
		[Serializable] public partial class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}
	public partial class Slider : Selectable
	{
		[Serializable] public partial class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, false); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, false); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, false); } }
		public virtual float value { get { return m_Value; } set { Set(value, true); } }
		void Set(float v, bool notify)
		{
			v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}
	public partial class ScrollRect : UIBehaviour
	{
		[Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public float scrollSensitivity = 1f;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		RectTransform View { get { return viewport ?? transform as RectTransform; } }
		float Normalized(int axis)
		{
			if (content == null) return 0;
			float free = content.rect.size[axis] - View.rect.size[axis];
			return free <= 0 ? 0 : (axis == 0 ? -content.anchoredPosition.x : content.anchoredPosition.y) / free * (axis == 0 ? 1 : -1) + (axis == 0 ? 0 : 1);
		}
		void SetNormalized(float v, int axis)
		{
			if (content == null) return;
			float free = Mathf.Max(0, content.rect.size[axis] - View.rect.size[axis]);
			var p = content.anchoredPosition;
			if (axis == 0) p.x = -v * free; else p.y = (1 - v) * free;
			if (p == content.anchoredPosition) return;
			content.anchoredPosition = p;
			// Fires at once inside the setter, whereas Unity's ScrollRect reports position changes
			// later, from its LateUpdate.
			onValueChanged.Invoke(normalizedPosition);
		}
		public float horizontalNormalizedPosition { get { return Normalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return Normalized(1); } set { SetNormalized(value, 1); } }
		public Vector2 normalizedPosition { get { return new Vector2(Normalized(0), Normalized(1)); } set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); } }
	}
	public partial class RectMask2D : UIBehaviour { }
	public partial class CanvasScaler : UIBehaviour
	{
		[SerializeField] float m_ScaleFactor = 1f;
		/// <summary>
		/// Pushes the factor to the Canvas immediately, while Unity's CanvasScaler applies it
		/// during its own update.
		/// </summary>
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); var c = GetComponent<Canvas>(); if (c != null) c.scaleFactor = m_ScaleFactor; } }
	}
	public partial class GraphicRaycaster : BaseRaycaster
	{
		// Graphics under the position, topmost first (later siblings draw on top).
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var hits = GetComponentsInChildren<Graphic>().Where(g => g.raycastTarget && g.rectTransform != null && Hit(g.rectTransform, eventData.position)).ToList();
			// Order here is reversed hierarchy order, and the only test is the rect's world
			// corners. Unity sorts hits by graphic depth and also checks camera, culling and
			// alpha.
			hits.Reverse();
			foreach (var g in hits) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position });
		}
		static bool Hit(RectTransform t, Vector2 p) { var c = new Vector3[4]; t.GetWorldCorners(c); return p.x >= c[0].x && p.x <= c[2].x && p.y >= c[0].y && p.y <= c[2].y; }
	}
	public partial class LayoutElement : UIBehaviour
	{
		public float preferredWidth = -1, preferredHeight = -1;
	}
	public partial class HorizontalLayoutGroup : UIBehaviour { public float spacing; }
	public abstract partial class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}
	public partial class VertexHelper
	{
		List<UIVertex> verts = new List<UIVertex>();
		List<int> indices = new List<int>();
		public int currentVertCount { get { return verts.Count; } }
		public int currentIndexCount { get { return indices.Count; } }
		public void Clear() { verts.Clear(); indices.Clear(); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 }); }
		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(indices.Select(i => verts[i])); }
	}
}
