/*
 * Handles the main tools menu buttons. Each press starts a coroutine that first raises
 * OnChangeStatusOfTopBar with a title key and icon flags, waits Constants.BUTTON_WAIT_TIME, then
 * raises OnPressed with the target screen. Both events are static, and each one is skipped when it
 * has no subscriber.
 */
using UnityEngine;
using System.Collections;

public class ToolsMain : MonoBehaviour {
		
	/// <summary>
	/// There are two generic delegate shapes: one takes a single parameter and one takes two.
	/// </summary>
	public delegate void ToolsMenu_Callback <T> (T parameter);
	public delegate void ToolsMenu_Callback <S, T> (S parameter1, T parameter2);
	
	public static event ToolsMenu_Callback<GlobalState.MainScreens> OnPressed;
	public static event ToolsMenu_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
		
	
	public void LibraryPressed () {
		StartCoroutine (LibraryCoroutine ());
	}
	
	/// <summary>
	/// The top bar is updated at once, and the screen switch is raised only after the Constants.BUTTON_WAIT_TIME delay.
	/// </summary>
	IEnumerator LibraryCoroutine () {
		
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar ("libraryTitle", GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);

		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		
		if (OnPressed != null)
			OnPressed (GlobalState.MainScreens.Library);
	}
	
	public void MetronomePressed () {
		StartCoroutine (MetronomeCoroutine ());
	}
	
	IEnumerator MetronomeCoroutine () {
		
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar ("metronomeTitle", GlobalState.AndroidTopBarIcon.ThreeDots);

		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);
		
		if (OnPressed != null)
			OnPressed (GlobalState.MainScreens.Metronome);
	}
}
