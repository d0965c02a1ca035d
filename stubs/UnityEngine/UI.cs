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
		public int GetPersistentEventCount() { return persistent.Count; }
		public void RemoveAllListeners() { listeners.Clear(); }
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
		public RenderMode renderMode;
		public int sortingOrder;
		public bool overrideSorting, pixelPerfect;
		public float scaleFactor = 1f;
		public Camera worldCamera;
		public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
	}
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public sealed partial class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
	public partial class Camera : Behaviour { public static Camera main; public float orthographicSize = 5f; }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public partial struct UIVertex
	{
		public Vector3 position, normal;
		public Color32 color;
		public Vector2 uv0, uv1;
		public Vector4 tangent;
		public static UIVertex simpleVert { get { return new UIVertex { color = Color.white, normal = Vector3.forward }; } }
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
	public partial class EventSystem : UIBehaviour { public static EventSystem current; public GameObject currentSelectedGameObject; public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; } }
	public partial class BaseEventData { public BaseEventData(EventSystem eventSystem) { } public void Use() { used = true; } public bool used; }
	public partial class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, delta, pressPosition, scrollDelta;
		public InputButton button;
		public GameObject pointerPress, pointerDrag, pointerEnter;
		public int clickCount, pointerId;
	}
	public partial struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public int depth, index;
		public Vector2 screenPosition;
		public Vector3 worldPosition;
		public bool isValid { get { return gameObject != null; } }
	}
	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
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
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { var c = GetComponentInParent<Canvas>(); return c == null ? null : c.rootCanvas; } }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		protected virtual void UpdateGeometry() { }
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var r = rectTransform == null ? new Rect() : rectTransform.rect; vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, Vector2.zero); vh.AddVert(new Vector3(r.xMin, r.yMax), color, Vector2.up);
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, Vector2.one); vh.AddVert(new Vector3(r.xMax, r.yMin), color, Vector2.right);
			vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
		}
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
	}
	public abstract partial class MaskableGraphic : Graphic { public bool maskable = true; }

	public partial class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public Font font;
		public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool resizeTextForBestFit, supportRichText = true, alignByGeometry;
		public float lineSpacing = 1f;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public virtual string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				if (go != null && go.activeInHierarchy && EngineHost.frameStarted) EngineHost.Log("text " + EngineHost.PathOf(transform) + ": " + value);
			}
		}
		public virtual float preferredWidth { get { return m_Text.Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
		public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing * 1.2f; } }
	}

	public partial class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite, overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public float fillAmount = 1f;
		public bool fillClockwise = true, preserveAspect, fillCenter = true;
		public int fillOrigin;
		public override Texture mainTexture { get { var s = overrideSprite ?? sprite; return s == null ? null : s.texture; } }
		public void SetNativeSize() { }
	}
	public partial class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public override Texture mainTexture { get { return texture; } }
	}

	public partial class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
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
	public partial class Toggle : Selectable
	{
		[Serializable] public partial class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		public Graphic graphic;
		[SerializeField] bool m_IsOn;
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; if (graphic != null) graphic.gameObject.SetActive(value); onValueChanged.Invoke(value); }
		}
	}
	public partial class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
	public partial class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public partial class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public RectTransform fillRect, handleRect;
		public Direction direction;
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, false); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, false); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, false); } }
		public virtual float value { get { return m_Value; } set { Set(value, true); } }
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { value = Mathf.Lerp(minValue, maxValue, value); this.value = value; } }
		void Set(float v, bool notify)
		{
			v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}
	public partial class Scrollbar : Selectable
	{
		[Serializable] public partial class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float value, size = 0.2f;
		public int numberOfSteps;
	}
	public partial class InputField : Selectable
	{
		[Serializable] public partial class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public partial class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		[SerializeField] string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set { value = value ?? ""; if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit); if (m_Text == value) return; m_Text = value; if (textComponent != null) textComponent.text = value; onValueChanged.Invoke(value); }
		}
	}
	public partial class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public MovementType movementType = MovementType.Elastic;
		public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
		public Vector2 velocity;
		public Scrollbar horizontalScrollbar, verticalScrollbar;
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
			onValueChanged.Invoke(normalizedPosition);
		}
		public float horizontalNormalizedPosition { get { return Normalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return Normalized(1); } set { SetNormalized(value, 1); } }
		public Vector2 normalizedPosition { get { return new Vector2(Normalized(0), Normalized(1)); } set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}
	public partial class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public partial class RectMask2D : UIBehaviour { }
	public partial class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight, referencePixelsPerUnit = 100f;
		[SerializeField] float m_ScaleFactor = 1f;
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); var c = GetComponent<Canvas>(); if (c != null) c.scaleFactor = m_ScaleFactor; } }
	}
	public partial class GraphicRaycaster : BaseRaycaster
	{
		// Graphics under the position, topmost first (later siblings draw on top).
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var hits = GetComponentsInChildren<Graphic>().Where(g => g.raycastTarget && g.rectTransform != null && Hit(g.rectTransform, eventData.position)).ToList();
			hits.Reverse();
			foreach (var g in hits) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position, depth = hits.Count - resultAppendList.Count, index = resultAppendList.Count });
		}
		static bool Hit(RectTransform t, Vector2 p) { var c = new Vector3[4]; t.GetWorldCorners(c); return p.x >= c[0].x && p.x <= c[2].x && p.y >= c[0].y && p.y <= c[2].y; }
	}
	public partial class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout;
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
	}
	public partial class RectOffset { public int left, right, top, bottom; public int horizontal { get { return left + right; } } public int vertical { get { return top + bottom; } } }
	public abstract partial class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true; }
	public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public partial class ContentSizeFitter : UIBehaviour { }
	public abstract partial class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}
	public partial class Shadow : BaseMeshEffect { public Color effectColor = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance = new Vector2(1, -1); public override void ModifyMesh(VertexHelper vh) { } }
	public partial class Outline : Shadow { }
	public partial class VertexHelper
	{
		List<UIVertex> verts = new List<UIVertex>();
		List<int> indices = new List<int>();
		public int currentVertCount { get { return verts.Count; } }
		public int currentIndexCount { get { return indices.Count; } }
		public void Clear() { verts.Clear(); indices.Clear(); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.forward }); }
		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(indices.Select(i => verts[i])); }
	}
}
