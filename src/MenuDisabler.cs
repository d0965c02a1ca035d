/*
 * Hides its own game object when GUIStarterAndLoader closes all screens, or when it closes the one
 * screen that matches secondaryScreen.
 */
using UnityEngine;

public class MenuDisabler : MonoBehaviour {

	public GlobalState.SecondaryScreens secondaryScreen;

	void Awake () {
		GUIStarterAndLoader.OnCloseAllScreens += DisableIt;
		GUIStarterAndLoader.OnCloseOneScreen += ProcessIt;
	}

	void OnDestroy () {
		GUIStarterAndLoader.OnCloseAllScreens -= DisableIt;
		GUIStarterAndLoader.OnCloseOneScreen -= ProcessIt;
	}
	
	private void ProcessIt(GlobalState.SecondaryScreens screenName){
		// A None screen name never triggers hiding, even when secondaryScreen is also None.
		if(screenName == GlobalState.SecondaryScreens.None )
			return;
		
		if(secondaryScreen == screenName)
			DisableIt();
	}

	private void DisableIt(){
		gameObject.SetActive(false);
	}

}
