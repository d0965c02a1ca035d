/*
 * One tab of the iOS menu. Every instance listens to the shared static OnPressed event and colors
 * itself green when its screen is chosen, or dark grey otherwise. The Tools tab also owns a
 * slide-out panel that a Tools press toggles and that other screens close. The Metronome, Library
 * and Shop tabs switch themselves off in Awake, and the Tuner tab presses itself in Start so it is
 * selected first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuButton_iOS : MonoBehaviour 
{
	public GlobalState.MainScreens buttonName = GlobalState.MainScreens.None;

	public Animation animationTools;
	/// <summary>
	/// Changes only when a show or hide coroutine finishes its wait, so it trails the panel request
	/// by three frames.
	/// </summary>
	bool toolsActive;

	public delegate void MainMenu_Callback<T>(T parameter);
	public static event MainMenu_Callback<GlobalState.MainScreens> OnPressed;


	//-------------------------------------------------------------------------------

	void Awake () 
	{
		switch(buttonName)
		{
			case GlobalState.MainScreens.Metronome:
			case GlobalState.MainScreens.Library:
				gameObject.SetActive(false);
				break;
			case GlobalState.MainScreens.Shop:
				gameObject.SetActive(false);
				break;
			case GlobalState.MainScreens.Songs:
				break;
		}

		OnPressed += ProcessPressed;
	}

	//-------------------------------------------------------------------------------

	void Start()
	{
		if(buttonName == GlobalState.MainScreens.Tuner)
			Pressed();
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		OnPressed -= ProcessPressed;
	}

	//-------------------------------------------------------------------------------

	public void Pressed()
	{
		if(OnPressed != null)
			OnPressed(buttonName);
	}

	//-------------------------------------------------------------------------------

	void ProcessPressed(GlobalState.MainScreens screen)
	{
		switch(screen)
		{
			// A Tools press changes no tab colors; only the Tools tab reacts, by toggling its
			// panel.
			case GlobalState.MainScreens.Tools:
				if(buttonName == GlobalState.MainScreens.Tools)
				{
					if(toolsActive)
						CloseTools();
					else
						OpenTools();
				}
				break;
			case GlobalState.MainScreens.Metronome:
			case GlobalState.MainScreens.Library:
				// For these two screens the Tools tab itself turns green and closes its panel,
				// while the other tabs follow the usual match rule.
				if(buttonName == GlobalState.MainScreens.Tools)
				{
					Activate();
					CloseTools();
				}
				else if(screen == buttonName)
					Activate();
				else
					Deactivate();
				break;
			default:
				if(screen == buttonName)
					Activate();
				else
					Deactivate();

				// Any other screen also closes an open panel on the Tools tab.
				if(toolsActive && buttonName == GlobalState.MainScreens.Tools)
					CloseTools();
				break;
		}
	}

	//-------------------------------------------------------------------------------

	void Deactivate()
	{
		this.transform.GetComponent<Image>().color = new Color32(36, 36, 36, 255);
	}

	//-------------------------------------------------------------------------------

	void Activate()
	{
		this.transform.GetComponent<Image>().color = new Color32(128, 201, 0, 255);
	}

	//-------------------------------------------------------------------------------

	void OpenTools()
	{
		animationTools.Stop();
		if(!toolsActive)
			StartCoroutine(ShowTools());
		else
			StartCoroutine(HideTools());
	}

	//-------------------------------------------------------------------------------

	void CloseTools()
	{
		animationTools.Stop();
		StartCoroutine(HideTools());
	}

	//-------------------------------------------------------------------------------

	IEnumerator ShowTools()
	{
		// Three frame ends pass before the flag flips and the clip plays.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		toolsActive = true;
		animationTools.Play("ShowTools");
	}

	//-------------------------------------------------------------------------------

	IEnumerator HideTools()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		toolsActive = false;
		animationTools.Play("HideTools");
	}
}
