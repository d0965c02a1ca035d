/*
 * Exercises screen navigation through the Android top and bottom bars. It covers bottom-bar
 * presses, tool settings opened from ThreeDots or Gear, the back key through App.Escape, top-bar
 * icon rules raised through ToolsMain's private event, and bar hiding on scroll. Checks read
 * GUIStarterAndLoader's current-screen statics, which objects are shown, and animation lines in
 * EngineHost.Trace. The last test builds an iOS menu by hand from MainMenuButton_iOS components.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests
{
	const string Top = "Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)/";
	const string Bottom = "Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/";

	static string Title()
	{
		return App.TextOf(Top + "BackAndTitle/Title");
	}

	static void OpenTool(string tool)
	{
		App.Press(Bottom + "Tools");
		// Tools are reached from the Tools screen, so it is opened first.
		App.Press("Canvas/Fullscreen/ToolsMain(Clone)/" + tool);
	}

	[Fact]
	public void BottomMenuButtonOpensItsScreenAndLightsItself()
	{
		App.Launch();
		App.Press(Bottom + "Tools");
		Assert.Equal(GlobalState.MainScreens.Tools, GUIStarterAndLoader.currentMenu);
		Assert.True(App.Shown("Canvas/Fullscreen/ToolsMain(Clone)"));
		Assert.False(App.Shown("Canvas/Fullscreen/TunerMain(Clone)"));
		// The active tab's icon is green (128, 201, 0); the others stay white.
		Assert.Equal(new Color(128 / 255f, 201 / 255f, 0, 1), GameObject.Find(Bottom + "Tools/Icon").GetComponent<Image>().color);
		Assert.Equal(Color.white, GameObject.Find(Bottom + "Tuner/Icon").GetComponent<Image>().color);
		App.Press(Bottom + "Tuner");
		// Moving to Tuner turns the Tools label back to white.
		Assert.Equal(Color.white, GameObject.Find(Bottom + "Tools/Text").GetComponent<Text>().color);
	}

	[Fact]
	public void MetronomeSettingsTickThePickedKeyAndClose()
	{
		App.Launch();
		OpenTool("Metronome");
		Assert.Equal(GlobalState.MainScreens.Metronome, GUIStarterAndLoader.currentMenu);
		Assert.Equal("Metronome", Title());
		Assert.True(App.Shown(Top + "ThreeDots"));

		App.Press(Top + "ThreeDots");
		Assert.True(App.Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.SecondaryScreens.Metronome_Settings, GUIStarterAndLoader.currentSecondaryMenu);

		// Picking a key both closes the settings and clears the secondary screen.
		App.Press("Canvas/Fullscreen/MetronomeSettings(Clone)/Root/Key3");
		Assert.False(App.Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.SecondaryScreens.None, GUIStarterAndLoader.currentSecondaryMenu);
		Assert.Equal(3, MainMetronome.Instance.currentKey);
		Assert.True(GameObject.Find("MetronomeSettings(Clone)/Root/Key3/Tick").activeSelf);
		Assert.False(GameObject.Find("MetronomeSettings(Clone)/Root/Key0/Tick").activeSelf);
	}

	[Fact]
	public void LibrarySettingsSwitchTheInstrumentAndKeepFingeringAndRotationAfterARestart()
	{
		string prefs = App.NewPrefs();
		App.Launch(prefs);
		OpenTool("Library");
		App.Press(Top + "Gear");
		App.Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Fingering");
		App.Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Rotation");
		// Fingering and Rotation toggle in place, while choosing Ukulele also closes the settings.
		App.Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Ukulele");
		Assert.False(App.Shown("Canvas/Fullscreen/LibrarySettings(Clone)"));
		Assert.True(GameObject.Find("LibrarySettings(Clone)/Root/Ukulele/Icon").activeSelf);
		Assert.False(GameObject.Find("LibrarySettings(Clone)/Root/Guitar/Icon").activeSelf);
		// Two back presses from Library end in a quit before the relaunch on the same prefs.
		App.Escape();
		App.Escape();
		Assert.True(EngineHost.Quit);

		App.Launch(prefs);
		OpenTool("Library");
		App.Press(Top + "Gear");
		// Both sliders read 1 after the restart, so the toggles were saved.
		Assert.Equal(1, GameObject.Find("LibrarySettings(Clone)/Root/Fingering/Slider").GetComponent<Slider>().value);
		Assert.Equal(1, GameObject.Find("LibrarySettings(Clone)/Root/Rotation/Slider").GetComponent<Slider>().value);
		// Clears the prefs file so later tests do not share it.
		EngineHost.PrefsFile = null;
	}

	[Fact]
	public void SharpFlatButtonFlipsItsSymbol()
	{
		App.Launch();
		// With sharp set before Library opens, the button shows ♭; a press shows ♯ and clears
		// sharp.
		MainLibrary.sharp = true;
		OpenTool("Library");
		Text symbol = GameObject.Find(Top + "SharpFlat/Text").GetComponent<Text>();
		Assert.Equal("♭", symbol.text);
		App.Press(Top + "SharpFlat");
		Assert.Equal("♯", symbol.text);
		Assert.False(MainLibrary.sharp);
	}

	static void RaiseTopBar(string title, GlobalState.AndroidTopBarIcon icons)
	{
		// Reflection reads the private static event's delegate and invokes every subscriber with a
		// title key and icon flags; one second of run time lets the bars update.
		Delegate handlers = (Delegate)typeof(ToolsMain).GetField("OnChangeStatusOfTopBar", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		handlers.DynamicInvoke(title, icons);
		EngineHost.Run(1f);
	}

	[Fact]
	public void TopBarShowsThreeDotsOverGearAndFlatSharpApart()
	{
		App.Launch();
		// When ThreeDots and Gear are both set, only ThreeDots shows; FlatSharp shows
		// independently.
		RaiseTopBar("metronomeTitle", GlobalState.AndroidTopBarIcon.ThreeDots | GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);
		Assert.True(App.Shown(Top + "ThreeDots"));
		Assert.False(App.Shown(Top + "Gear"));
		Assert.True(App.Shown(Top + "SharpFlat"));

		RaiseTopBar("libraryTitle", GlobalState.AndroidTopBarIcon.Gear);
		Assert.False(App.Shown(Top + "ThreeDots"));
		Assert.True(App.Shown(Top + "Gear"));
		Assert.False(App.Shown(Top + "SharpFlat"));
		// The title key "libraryTitle" is shown as "Chord Library".
		Assert.Equal("Chord Library", Title());

		// No icons and an empty title show the logo in place of the back-and-title group.
		RaiseTopBar(string.Empty, GlobalState.AndroidTopBarIcon.None);
		Assert.False(App.Shown(Top + "Gear"));
		Assert.True(App.Shown(Top + "Logo"));
		Assert.False(App.Shown(Top + "BackAndTitle"));
	}

	[Fact]
	public void BackKeyClosesToolSettingsThenGoesToToolsThenQuits()
	{
		App.Launch();
		OpenTool("Library");
		App.Press(Top + "Gear");
		App.Escape();
		Assert.False(App.Shown("Canvas/Fullscreen/LibrarySettings(Clone)"));
		Assert.Equal(GlobalState.MainScreens.Library, GUIStarterAndLoader.currentMenu);
		Assert.Equal("Chord Library", Title());

		App.Escape();
		OpenTool("Metronome");
		App.Press(Top + "ThreeDots");
		App.Escape();
		Assert.False(App.Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.MainScreens.Metronome, GUIStarterAndLoader.currentMenu);

		App.Escape();
		Assert.Equal(GlobalState.MainScreens.Tools, GUIStarterAndLoader.currentMenu);
		Assert.True(App.Shown("Canvas/Fullscreen/ToolsMain(Clone)"));
		Assert.True(App.Shown(Top + "Logo"));
		Assert.False(EngineHost.Quit);

		App.Escape();
		Assert.True(EngineHost.Quit);
	}

	[Fact]
	public void ScrollingDownHidesTheBarsAndScrollingUpShowsThem()
	{
		App.Launch();
		ScrollViewAnimator_Sender list = new GameObject("List").AddComponent<ScrollViewAnimator_Sender>();
		// Falling scroll values 0.5, 0.4, 0.3 hide both bars; a rise back to 0.5 shows them again.
		list.ScrollScrolled(new Vector2(0, 0.5f));
		list.ScrollScrolled(new Vector2(0, 0.4f));
		list.ScrollScrolled(new Vector2(0, 0.3f));
		Assert.False(GUIStarterAndLoader.topBarVisible);
		Assert.False(GUIStarterAndLoader.bottomBarVisible);
		Assert.Contains("anim Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone): AndroidBottomBarHide", EngineHost.Trace);

		list.ScrollScrolled(new Vector2(0, 0.5f));
		Assert.True(GUIStarterAndLoader.topBarVisible);
		Assert.True(GUIStarterAndLoader.bottomBarVisible);
		Assert.Contains("anim Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone): AndroidTopBarShow", EngineHost.Trace);
	}

	static MainMenuButton_iOS IOSButton(GameObject menu, GlobalState.MainScreens screen)
	{
		// Named after its screen, so the trace path reads, for example, "iOS/Tools".
		GameObject go = new GameObject(screen.ToString());
		go.transform.SetParent(menu.transform);
		go.AddComponent<Image>();
		MainMenuButton_iOS button = go.AddComponent<MainMenuButton_iOS>();
		button.buttonName = screen;
		button.animationTools = go.AddComponent<Animation>();
		return button;
	}

	[Fact]
	public void IOSToolsButtonOpensItsPanelAndAnotherScreenClosesIt()
	{
		EngineHost.Reset();
		GameObject menu = new GameObject("iOS");
		// The menu is activated only after all three buttons are attached.
		menu.SetActive(false);
		MainMenuButton_iOS tuner = IOSButton(menu, GlobalState.MainScreens.Tuner);
		MainMenuButton_iOS tools = IOSButton(menu, GlobalState.MainScreens.Tools);
		MainMenuButton_iOS library = IOSButton(menu, GlobalState.MainScreens.Library);
		menu.SetActive(true);
		EngineHost.Run(0.5f);
		// Half a second after activation, Library's button is hidden and Tuner's colour differs
		// from Tools'.
		Assert.False(library.gameObject.activeSelf);
		Color lit = tuner.GetComponent<Image>().color;
		Assert.NotEqual(lit, tools.GetComponent<Image>().color);

		tools.Pressed();
		EngineHost.Run(0.5f);
		Assert.Contains("anim iOS/Tools: ShowTools", EngineHost.Trace);

		// Pressing another screen's button hides the tools panel and relights Tuner.
		tuner.Pressed();
		EngineHost.Run(0.5f);
		Assert.Contains("anim iOS/Tools: HideTools", EngineHost.Trace);
		Assert.Equal(lit, tuner.GetComponent<Image>().color);
	}
}
