/*
 * Plays the hide or show clip of the top or bottom bar in response to scroll events and
 * screen-closing events. The shared visibility flags on GUIStarterAndLoader decide whether a clip
 * is needed, so a bar already in the requested state plays nothing. Both kinds of bar listen to
 * the top-bar events from ScrollViewAnimator_Sender; isTopBar only picks which flag is read and
 * written.
 */
using UnityEngine;

public class ScrollViewAnimator_Receiver : MonoBehaviour 
{
	public bool isTopBar;
	public Animation mainAnimation;

	public string hideName;
	public string showName;

	//-------------------------------------------------------------------------------

	void Awake()
	{
		ScrollViewAnimator_Sender.OnHideTopBar += Hide;
		ScrollViewAnimator_Sender.OnShowTopBar += Show;
		GUIStarterAndLoader.OnCloseAllScreens += Show;
		GUIStarterAndLoader.OnCloseOneScreen += ShowSS;
		TunerSettings.OnShowTopBar += Show;
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		ScrollViewAnimator_Sender.OnHideTopBar -= Hide;
		ScrollViewAnimator_Sender.OnShowTopBar -= Show;
		GUIStarterAndLoader.OnCloseAllScreens -= Show;
		GUIStarterAndLoader.OnCloseOneScreen -= ShowSS;
		TunerSettings.OnShowTopBar -= Show;
	}

	//-------------------------------------------------------------------------------

	void Hide()
	{
		if(isTopBar)
		{
			// The flag is cleared after the check, so when several receivers share a bar, only the
			// first one handled plays the clip.
			if(GUIStarterAndLoader.topBarVisible)
				mainAnimation.Play(hideName);

			GUIStarterAndLoader.topBarVisible = false;
		}
		else
		{
			if(GUIStarterAndLoader.bottomBarVisible)
				mainAnimation.Play(hideName);

			GUIStarterAndLoader.bottomBarVisible = false;
		}
	}

	//-------------------------------------------------------------------------------

	void Show()
	{
		if(isTopBar)
		{
			if(!GUIStarterAndLoader.topBarVisible)
				mainAnimation.Play(showName);

			GUIStarterAndLoader.topBarVisible = true;
		}
		else
		{
			if(!GUIStarterAndLoader.bottomBarVisible)
				mainAnimation.Play(showName);

			GUIStarterAndLoader.bottomBarVisible = true;
		}
	}

	//-------------------------------------------------------------------------------

	void ShowSS(GlobalState.SecondaryScreens ss)
	{
		// The secondary screen argument is ignored; this behaves like Show.
		if(isTopBar)
		{
			if(!GUIStarterAndLoader.topBarVisible)
				mainAnimation.Play(showName);

			GUIStarterAndLoader.topBarVisible = true;
		}
		else
		{
			if(!GUIStarterAndLoader.bottomBarVisible)
				mainAnimation.Play(showName);

			GUIStarterAndLoader.bottomBarVisible = true;
		}
	}
}
