/*
 * Builds a horizontally swiped intro carousel whose pages are one screen wide, measured in the UI
 * root's units. Awake sizes the clip region, grid cells and page widgets, and stops every page
 * animation; Start then relies on those arrays to show one indicator per page and to animate the
 * first page after a short delay. Update keeps a single polling coroutine running that reads the
 * centered page's name every quarter second, moving the indicator highlight and the animation to
 * it. Hide hands over to the tuner and deactivates the carousel.
 */
using UnityEngine;
using System.Collections;

public class IntroUI : MonoBehaviour 
{
	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;
	public UISprite[] pages;

	private UIWidget[] itemWidgets;
	private CarouselItem[] animators;
	private float width;
	private int currentPage = 0;
	private bool oneTime;
	
	private void Awake()
	{
		UIRoot root = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
		// Example: activeHeight 1920 on a 720×1280 screen gives scale 1.5 and width 1080.
		float scale = (float)root.activeHeight / Screen.height;
		width = Mathf.Ceil(Screen.width * scale);
		scrollView.transform.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, width, 1456);
			
		UIGrid grid = centerOnChild.transform.GetComponent<UIGrid>();
		grid.cellWidth = width;
		UIDragScrollView[] items = grid.GetComponentsInChildren<UIDragScrollView>();
		itemWidgets = new UIWidget[items.Length];
		animators = new CarouselItem[items.Length];
		
		for(int i = 0; i < items.Length; i++)
		{
			UIWidget item = items[i].GetComponent<UIWidget>();
			
			// A child without a widget leaves null in both arrays at that index.
			if(item == null)
			{
				continue;
			}
			
			item.width = (int)width;
			item.height = 1456;
			itemWidgets[i] = item;
			animators[i] = item.GetComponent<CarouselItem>();
			animators[i].Stop();
		}
	}
	
	/// <summary>
	/// Parents the loaded link prefab under page "3"'s Center node at a fixed offset and wires its
	/// Button child to OpenYS.
	/// </summary>
	private void AddGBLink()
	{
		GameObject promoButton = null;
		
		Transform parent = transform.Find("Scroll View/UIGrid/3/Center").transform;
		promoButton = Instantiate(Resources.Load("Prefabs/Carousel/GBLink") , Vector3.zero , Quaternion.identity) as GameObject;
		
		// The as-cast yields null when the loaded resource is not a GameObject.
		if(!promoButton)
		{
			return;
		}
		
		promoButton.transform.parent = parent;
		promoButton.transform.localScale = new Vector3(1,1,1);
		promoButton.transform.localPosition = new Vector3(-120,0,0);
		
		UIButton buttonScript = promoButton.transform.FindChild("Button").GetComponent<UIButton>();
		buttonScript.onClick.Add(new EventDelegate(OpenYS));
		
		promoButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Records an analytics event before opening the external page in the browser.
	/// </summary>
	public void OpenYS()
	{
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("YS_Carousel_Pressed");
		Application.OpenURL("http://www.music-lessons.example");
	}
	
	private void Start()
	{
		InitIndicators();
		StartCoroutine(AnimateFirst());
	}
	
	private IEnumerator AnimateFirst()
	{
		animators[0].Stop();
		
		yield return new WaitForSeconds(0.3f);
		
		animators[0].Animate();
	}
	
	private void InitIndicators()
	{
		for(int i = 0; i < pages.Length; i++)
		{
			pages[i].gameObject.SetActive(i < itemWidgets.Length);
		}
		
		// Each indicator hidden for lack of a page moves the row 22 units right; for example, 5
		// indicators and 3 pages shift it by 44.
		Transform pagesParent = pages[0].transform.parent.transform;
		Vector3 position = pagesParent.localPosition;
		pagesParent.localPosition = new Vector2(position.x + (pages.Length - itemWidgets.Length) * 22, position.y);
	}
	
	private void Update()
	{
		// oneTime keeps only one CheckPages coroutine alive at a time, giving a poll roughly every
		// 0.25 seconds.
		if(!oneTime)
		{
			oneTime = true;
			StartCoroutine(CheckPages());
		}
	}
	
	private IEnumerator CheckPages()
	{
		yield return new WaitForSeconds(0.25f);
		
		int page = 0;
		// Page objects must be named with their index; a name that fails to parse leaves page at
		// 0, and the number indexes both pages and animators.
		int.TryParse(centerOnChild.centeredObject.name, out page);
		
		if(currentPage != page)
		{
			pages[currentPage].color = new Color32(80, 80, 80, 255);
			animators[currentPage].Stop();
			
			pages[page].color = Color.white;
			animators[page].Animate();
			
			currentPage = page;
		}
		
		oneTime = false;
	}
	
	public void Hide()
	{
		SingletonBehaviour<GUIChooser>.Instance.OpenTuner();
		gameObject.SetActive(false);
	}
}
