using UnityEngine;
using System.Collections;

public class ToolsMain : MonoBehaviour {
		
	public delegate void ToolsMenu_Callback <T> (T parameter);
	public delegate void ToolsMenu_Callback <S, T> (S parameter1, T parameter2);
	
	public static event ToolsMenu_Callback<K.MainScreens> OnPressed;
	public static event ToolsMenu_Callback<string, K.AndroidTopBarIcon> OnChangeStatusOfTopBar;
		
	
	public void LibraryPressed () {
		StartCoroutine (LibraryCoroutine ());
	}
	
	/// <summary>
	/// The top bar is updated at once, and the screen switch is raised only after the K.A delay.
	/// </summary>
	IEnumerator LibraryCoroutine () {
		
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar ("libraryTitle", K.AndroidTopBarIcon.Gear | K.AndroidTopBarIcon.FlatSharp);

		yield return new WaitForSeconds (K.A);
		
		if (OnPressed != null)
			OnPressed (K.MainScreens.Library);
	}
	
	public void MetronomePressed () {
		StartCoroutine (MetronomeCoroutine ());
	}
	
	IEnumerator MetronomeCoroutine () {
		
		if (OnChangeStatusOfTopBar != null)
			OnChangeStatusOfTopBar ("metronomeTitle", K.AndroidTopBarIcon.ThreeDots);

		yield return new WaitForSeconds (K.A);
		
		if (OnPressed != null)
			OnPressed (K.MainScreens.Metronome);
	}
}
