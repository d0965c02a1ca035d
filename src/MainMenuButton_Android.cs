/*
 * One tab of the bottom menu. Every instance subscribes to the shared static OnPressed event, so a
 * press on any tab reaches all of them, and each tab highlights itself if the screen matches and
 * dims otherwise. Pressed also logs an analytics event and raises OnChangeStatusOfTopBar with the
 * icon set for that screen. The highlighted tab's LayoutElement widens to 96 and the others shrink
 * to 64, frame by frame in Update. The Tuner tab presses itself shortly after start, which selects
 * it as the first screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuButton_Android : MonoBehaviour 
{
	public Animation buttonAnimation;
	public GlobalState.MainScreens buttonName = GlobalState.MainScreens.None;
	public Text text;
	public Image image;

	/// <summary>
	/// True while the tab is dimmed; it starts false, so every tab begins highlighted until the
	/// first press reaches it.
	/// </summary>
	bool deactivated;
	/// <summary>
	/// Set once a shrinking tab reaches 64, which stops Update from touching the width until
	/// Activate clears it.
	/// </summary>
	bool stopIt;

	public LayoutElement element;

	public delegate void MainMenu_Callback<T>(T parameter1);
	public static event MainMenu_Callback<GlobalState.MainScreens> OnPressed;

	public delegate void MainMenu_Callback<S, T>(S parameter1, T parameter2);
	public static event MainMenu_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;


	//-------------------------------------------------------------------------------

	void Awake () 
	{
		// Songs is shown only when PlatformChecks.IsAndroid() is true and Shop only when it is false; other buttons
		// keep their scene state.
		if(buttonName == GlobalState.MainScreens.Songs)
		{
			if(!PlatformChecks.IsAndroid())
				gameObject.SetActive(false);
		}
		else if(buttonName == GlobalState.MainScreens.Shop)
		{
			if(!PlatformChecks.IsAndroid())
				gameObject.SetActive(true);
			else
				gameObject.SetActive(false);
		}

		OnPressed += ProcessPressed;
		// Screens opened through YSTuned.OnOpenScreen go through the same highlight logic as tab
		// presses.
		YSTuned.OnOpenScreen += ProcessPressed;
	}

	//-------------------------------------------------------------------------------

	void Start()
	{
		StartCoroutine(StartTuner());
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		OnPressed -= ProcessPressed;
		YSTuned.OnOpenScreen -= ProcessPressed;
	}

	//-------------------------------------------------------------------------------

	void Update()
	{
		if(element != null && !stopIt)
		{
			if(!deactivated)
			{
				// The width grows by 2.5 per frame, not scaled by time: from 64 it takes 13 frames
				// to pass 96 (96.5), and the next frame clamps it back to 96.
				if(element.preferredWidth < 96)
					element.preferredWidth += 2.5f;
				else if(element.preferredWidth > 96)
					element.preferredWidth = 96;
			}
			else if(deactivated)
			{
				// The width shrinks by 2.5 per frame: from 96 it reaches 63.5 after 13 frames,
				// then snaps to 64 and stops.
				if(element.preferredWidth > 64)
					element.preferredWidth -= 2.5f;
				else
				{
					element.preferredWidth = 64;
					stopIt = true;
				}
			}
		}
	}

	//-------------------------------------------------------------------------------

	IEnumerator StartTuner()
	{
		// Two frame ends pass before the Tuner tab presses itself.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if(buttonName == GlobalState.MainScreens.Tuner)
			Pressed();
	}

	//-------------------------------------------------------------------------------

	public void Pressed() 
	{
		string flurry = string.Empty;
		switch(buttonName)
		{
			case GlobalState.MainScreens.Games:
				flurry = "Games";
				break;
			case GlobalState.MainScreens.Library:
				flurry = "Library";
				break;
			case GlobalState.MainScreens.Metronome:
				flurry = "Metronome";
				break;
			case GlobalState.MainScreens.Shop:
				flurry = "Shop";
				break;
			case GlobalState.MainScreens.Songs:
				flurry = "Songs";
				break;
			case GlobalState.MainScreens.Tools:
				flurry = "Tools";
				break;
			case GlobalState.MainScreens.Tuner:
				flurry = "Tuner";
				break;
			case GlobalState.MainScreens.Privaren:
				flurry = "Privaren";
				break;
		}
		// A screen not listed above leaves the prefix empty, so only "IsOpen" is sent.
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry(flurry + "IsOpen");

		if(OnChangeStatusOfTopBar != null)
		{
			switch(buttonName)
			{
				case GlobalState.MainScreens.Metronome:
				case GlobalState.MainScreens.Shop:
					OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.ThreeDots);
					break;
				case GlobalState.MainScreens.Library:
					// The icon value is a flag combination, so Library gets both icons at once.
					OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);
					break;
				case GlobalState.MainScreens.Tuner:
					OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.Gear);
					break;
				case GlobalState.MainScreens.Games:
				case GlobalState.MainScreens.Tools:
				case GlobalState.MainScreens.Privaren:
				case GlobalState.MainScreens.Songs:
					OnChangeStatusOfTopBar(string.Empty, GlobalState.AndroidTopBarIcon.None);
					break;
			}
		}

		if(OnPressed != null)
			OnPressed(buttonName);
	}

	//-------------------------------------------------------------------------------

	void ProcessPressed(GlobalState.MainScreens screen)
	{
		if(screen == buttonName)
			Activate();
		else
			Deactivate();
	}

	//-------------------------------------------------------------------------------

	void Deactivate()
	{
		// These guards let repeated broadcasts arrive without replaying the animation or resetting
		// colors.
		if(deactivated)
			return;

		text.color = new Color32(255, 255, 255, 255);
		image.color = new Color32(255, 255, 255, 255);
		buttonAnimation.Play("AndroidMainMenuDeactivate");

		deactivated = true;
	}

	//-------------------------------------------------------------------------------

	void Activate()
	{
		if(!deactivated)
			return;

		// The width restarts from 64 and stopIt is cleared, so Update grows it back to 96.
		element.preferredWidth = 64;
		stopIt = false;

		text.color = new Color32(128, 201, 0, 255);
		image.color = new Color32(128, 201, 0, 255);

		buttonAnimation.Play("AndroidMainMenuActivate");

		deactivated = false;
	}
}
