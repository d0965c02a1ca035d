/*
 * Turns scroll positions into show and hide requests for the bars: scrolling down hides them,
 * scrolling up shows them, and positions near either end are ignored. The static events are raised
 * only when the shared visibility flags say the bar is not already in that state.
 */
using UnityEngine;

public class ScrollViewAnimator_Sender : MonoBehaviour 
{
	float prevScrollPosition;

	public delegate void ScrollViewAnimator_Sender_Callback();
	public static event ScrollViewAnimator_Sender_Callback OnHideTopBar;
	public static event ScrollViewAnimator_Sender_Callback OnShowTopBar;
	public static event ScrollViewAnimator_Sender_Callback OnHideBottomBar;
	public static event ScrollViewAnimator_Sender_Callback OnShowBottomBar;

	bool goingUp;

	//-------------------------------------------------------------------------------

	void Awake()
	{
		TunerSettings.OnShowTopBar += Reset;
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		TunerSettings.OnShowTopBar -= Reset;
	}

	//-------------------------------------------------------------------------------

	void Reset()
	{
		goingUp = true;
	}

	//-------------------------------------------------------------------------------

	public void ScrollScrolled(Vector2 pos)
	{
		// A normalized y above 0.93 or below 0.005 is treated as the ends of the list and changes
		// nothing, not even prevScrollPosition.
		if(pos.y > 0.93f || pos.y < 0.005f)
			return;

		// Hiding uses the direction found on the previous call, so it happens one call after a
		// downward move of more than 0.003 is seen.
		if(!goingUp)
		{
			if(GUIStarterAndLoader.topBarVisible && OnHideTopBar != null)
				OnHideTopBar();
			if(GUIStarterAndLoader.bottomBarVisible && OnHideBottomBar != null)
				OnHideBottomBar();
		}


		// E.g. from 0.500, a move to 0.504 sets goingUp and shows the bars, while a move to 0.502
		// changes nothing.
		if(pos.y > prevScrollPosition + 0.003f)
		{
			goingUp = true;

			if(!GUIStarterAndLoader.topBarVisible && OnShowTopBar != null)
				OnShowTopBar();
			if(!GUIStarterAndLoader.bottomBarVisible && OnShowBottomBar != null)
				OnShowBottomBar();
		}
		else if(pos.y < prevScrollPosition - 0.003f)
			goingUp = false;

		prevScrollPosition = pos.y;
	}
}
