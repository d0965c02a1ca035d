/*
 * Keeps this RectTransform stretched between two reference rects. Each frame its top edge takes
 * rectTransTop's offsetMax.y and its bottom edge takes rectTransBottom's offsetMin.y, with both
 * horizontal offsets set to 0. A coroutine checks the menu every 2 seconds and removes this
 * component once the current menu is neither Tuner nor None.
 */
using UnityEngine;
using System.Collections;

public class FlyingPointChecker_TopBottom : MonoBehaviour 
{
	public RectTransform rectTransTop;
	public RectTransform rectTransBottom;
	
	void Start() 
	{ 
		StartCoroutine(DestroyIt());
	}
	
	void Update()
	{
		// Until both references are assigned the rect is left untouched.
		if (rectTransTop == null || rectTransBottom == null)
			return;

		(transform as RectTransform).offsetMax	= new Vector2(0, rectTransTop.offsetMax.y);
		(transform as RectTransform).offsetMin	= new Vector2(0, rectTransBottom.offsetMin.y);
	}

	/// <summary>
	/// Each check that finds Tuner or None starts a fresh coroutine and lets the current one end,
	/// so the checks continue every 2 seconds.
	/// </summary>
	IEnumerator DestroyIt()
	{
		yield return new WaitForSeconds(2.0f);
		
		if ((GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Tuner) &&
		    (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.None))
		{
			Destroy(this);
		}
		else
		{
			StartCoroutine(DestroyIt());
		}
	}
}
