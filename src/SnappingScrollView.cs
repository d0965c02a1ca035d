/*
 * Turns a ScrollRect into a paged carousel. Awake turns off the ScrollRect's own inertia and wheel
 * scrolling, and Update then moves the content each frame toward the current page's target x
 * through ScrollSnap.Step, except while a drag is in progress. Pages change through the buttons,
 * the arrow keys, horizontal wheel steps, a quick flick, or a snap to the nearest item after a
 * slow drag. Each of these sets CurrentPage and then UpdateNavigation, which shows the arrow
 * buttons and colors the dots. Subclasses decide what counts as an item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public abstract class SnappingScrollView<TView> : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IScrollHandler where TView : Component {

    public event System.EventHandler CurrentPageChanged;
    
    public GameObject DotRoot;
    public GameObject LeftButton;
    public GameObject RightButton;
    
    public ScrollRect ScrollRect { get; private set; }

    public List<TView> ItemViews = new List<TView>();

    /// <summary>
    /// The base count is the number of content children, and both subclasses replace it.
    /// </summary>
    virtual public int ItemCount { get { return ScrollRect == null ? 0 : ScrollRect.content.childCount; } }

    int currentPage;
    public int CurrentPage {
        get { return currentPage; }
        // CurrentPageChanged fires only when the value actually differs, so assigning the same
        // page does nothing.
        private set {
            if (currentPage == value)
                return;
            
            currentPage = value;
            
            if (CurrentPageChanged != null)
                CurrentPageChanged(this, System.EventArgs.Empty);
        }
    }
    
    bool dragging;
    float dragStartTime;
    /// <summary>
    /// A flick is a drag released in under 0.3 s of unscaled time that moves more than 150 units
    /// horizontally in pointer screen positions.
    /// </summary>
    const float FlickMaxTime = 0.3f;
    const int FlickMinDistance = 150;

    const float SnapSpeed = 10;

    virtual protected void Awake() {

        ScrollRect = GetComponent<ScrollRect>();
        ScrollRect.inertia = false; // We've got our own inertia / flickness works better
        ScrollRect.scrollSensitivity = 0; // We handle scrolling, thanks
    }

    #region UI
    
    public void OnLeftClicked() {
        NavigateToPage(CurrentPage - 1);
    }

    public void OnRightClicked() {
        NavigateToPage(CurrentPage + 1);
    }

    public virtual void NavigateToPage(int page, bool scroll = true) {
        // For example, with 5 items page 7 clamps to 4 and page -1 clamps to 0.
        CurrentPage = Mathf.Clamp(page, 0, ItemCount - 1);
        UpdateNavigation();

        // Without scrolling the content jumps straight to the target; otherwise Update eases it
        // there over the next frames.
        if (!scroll) {
            ScrollRect.content.anchoredPosition = new Vector2(GetTargetPositionX(), ScrollRect.content.anchoredPosition.y);
	    }
    }
    
    protected virtual void UpdateItems() {
        // A page past the end of a shrunk list moves back to the last page.
        CurrentPage = Mathf.Min(CurrentPage, Mathf.Max(ItemCount - 1, 0));
        if (ItemCount == 1) { 
            // Center the only rect
            RectTransform transform = ItemViews[0].transform as RectTransform;
            // Sets x to half the content width and y to minus half the item's height.
            transform.anchoredPosition = new Vector2(ScrollRect.content.sizeDelta.x / 2, -transform.rect.height / 2);
        }
        
        UpdateNavigation();
    }
    
    /// <summary>
    /// Each item's anchored x minus half its width is the value GetTargetPositionX negates, so the
    /// page whose snap target is nearest the current offset wins. For example, items at x 150 and
    /// 450, each 300 wide, give 0 and 300, and an offset of 200 picks page 1. Ties keep the lower
    /// index because the comparison is strict.
    /// </summary>
    void SetCurrentPageToNearest() {
        Vector2 position = -ScrollRect.content.anchoredPosition;
        
        float minimalDistance = float.MaxValue;
        int closestPage = CurrentPage;
        
        for (int i = 0; i < ItemCount; ++i) {
            RectTransform rect = ItemViews[i].transform as RectTransform;
            float rectCenterX = rect.anchoredPosition.x - rect.rect.width / 2;
            
            float distanceX = System.Math.Abs(position.x - rectCenterX);
            if (distanceX < minimalDistance) {
                minimalDistance = distanceX;
                closestPage = i;
            }
        }
        
        CurrentPage = closestPage;
        UpdateNavigation();
    }
    
    /// <summary>
    /// The left button hides on the first page and the right button hides on the last; both hide
    /// with fewer than two items. Each dot child whose name equals the page number, such as "2",
    /// turns white and the others turn grey, so every child needs an Image.
    /// </summary>
    protected virtual void UpdateNavigation() {
        bool hasNavigation = ItemCount > 1;
        
        if (!hasNavigation) {
            LeftButton.SetActive(false);
            RightButton.SetActive(false);

        } else {
            LeftButton.SetActive(CurrentPage != 0);
            RightButton.SetActive(CurrentPage < ItemCount - 1);
        }
        
        if (DotRoot == null)
            return;
        
        foreach (Transform t in DotRoot.transform) {
            if (t.name.Equals(CurrentPage.ToString())) {
                t.GetComponent<Image>().color = Color.white;
            } else {
                t.GetComponent<Image>().color = Color.grey;
            }
        }
    }
    
    #endregion
    
    #region Unity Event Handlers
    
    public void OnBeginDrag(PointerEventData data) {
        dragging = true;
        dragStartTime = Time.unscaledTime;
    }

    public void OnEndDrag(PointerEventData data) {
        dragging = false;

        if (Time.unscaledTime - dragStartTime < FlickMaxTime) {
            // The difference is the press position minus the release position. For example, a
            // press at x 600 released at 400 within 0.2 s gives 200, which is over 150, so the
            // view goes to the next page.
            Vector2 difference = data.pressPosition - data.position;
            
            if (difference.x > FlickMinDistance)
                OnRightClicked();
            else if (difference.x < -FlickMinDistance)
                OnLeftClicked();
            else
                SetCurrentPageToNearest(); // Flick was too slow or short
        }
        else {
            SetCurrentPageToNearest(); // Was not a flick
        }
    }

    public void OnScroll(PointerEventData data) {

        // Only one page change is allowed per 0.4 s of real time, and only horizontal deltas
        // beyond ±1 count; a positive delta moves left.
        if (lastScrollTime + 0.4f > Time.realtimeSinceStartup) {
            return;
        }

        if (data.scrollDelta.x > 1) {
            OnLeftClicked();
            lastScrollTime = Time.realtimeSinceStartup;
        }
        else if (data.scrollDelta.x < -1) {
            OnRightClicked();
            lastScrollTime = Time.realtimeSinceStartup;
        }
    }

    float lastScrollTime = 0;
    
    #endregion
    
    void Update() {
        // Update skips while dragging so the content follows the pointer, and skips with no items
        // because GetTargetPositionX indexes ItemViews.
        if (dragging || ItemCount == 0)
            return;
        
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            OnLeftClicked();
        else if (Input.GetKeyDown(KeyCode.RightArrow))
            OnRightClicked();
        
        float position = GetTargetPositionX();
        
        float x = ScrollRect.content.anchoredPosition.x; 
        float newX = ScrollSnap.Step(x, position);

        ScrollRect.content.anchoredPosition = new Vector2(newX, ScrollRect.content.anchoredPosition.y);
    }
    
    /// <summary>
    /// For example, an item at anchored x 450 that is 300 wide gives a target of -300.
    /// </summary>
    float GetTargetPositionX() {
        RectTransform transform = ItemViews[CurrentPage].transform as RectTransform;
        return -transform.anchoredPosition.x + transform.rect.width / 2;
    }
}

/// <summary>
/// Pages here are the active direct children of the content, and ItemViews changes only in Refresh,
/// so toggling or adding children needs another Refresh call.
/// </summary>
public class SnappingScrollView : SnappingScrollView<Transform> {
    override public int ItemCount { get { return ItemViews.Count; } }

    override protected void Awake() {
        base.Awake();
        Refresh();
    }

    public void Refresh() {
        ItemViews.Clear();

        foreach (Transform transform in ScrollRect.content) {
            if (transform.gameObject.activeSelf)
                ItemViews.Add(transform);
        }

        UpdateItems();
    }
}
