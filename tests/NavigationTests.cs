using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests
{
	const string Top = "Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)/";
	const string Bottom = "Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/";

	// A later launch (the intro seen before) with the microphone allowed: the menus are up, on the tuner.
	// A new process has no popup open; the popups' static flags outlive the scenes of earlier tests.
	static void Launch(string prefs = null)
	{
		PermissionPopup.permissionActive = WarningPopup.warningActive = RateWindow.rateWindow = PromodePopup.popupActive = PopupsWindow.popupActive = false;
		EngineHost.PrefsFile = prefs;
		NoodlePermissionGranter.Granted = NoodlePermissionGranter.HostAnswer = true;
		EngineHost.Reset();
		PlayerPrefs.SetInt("showCarosel", 1);
		MainScene.Build();
		EngineHost.Run(2f);
	}

	static void Press(string path)
	{
		Assert.True(EngineHost.PressButton(path));
		EngineHost.Run(1f);
	}

	static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
	}

	static bool Shown(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	static string Title()
	{
		return GameObject.Find(Top + "BackAndTitle/Title").GetComponent<Text>().text;
	}

	static void OpenTool(string tool)
	{
		Press(Bottom + "Tools");
		Press("Canvas/Fullscreen/ToolsMain(Clone)/" + tool);
	}

	[Fact]
	public void BottomMenuButtonOpensItsScreenAndLightsItself()
	{
		Launch();
		Press(Bottom + "Tools");
		Assert.Equal(GlobalState.MainScreens.Tools, GUIStarterAndLoader.currentMenu);
		Assert.True(Shown("Canvas/Fullscreen/ToolsMain(Clone)"));
		Assert.False(Shown("Canvas/Fullscreen/TunerMain(Clone)"));
		Assert.Equal(new Color(128 / 255f, 201 / 255f, 0, 1), GameObject.Find(Bottom + "Tools/Icon").GetComponent<Image>().color);
		Assert.Equal(Color.white, GameObject.Find(Bottom + "Tuner/Icon").GetComponent<Image>().color);
	}

	[Fact]
	public void MetronomeSettingsTickThePickedKeyAndClose()
	{
		Launch();
		OpenTool("Metronome");
		Assert.Equal(GlobalState.MainScreens.Metronome, GUIStarterAndLoader.currentMenu);
		Assert.Equal("Metronome", Title());
		Assert.True(Shown(Top + "ThreeDots"));

		Press(Top + "ThreeDots");
		Assert.True(Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.SecondaryScreens.Metronome_Settings, GUIStarterAndLoader.currentSecondaryMenu);

		Press("Canvas/Fullscreen/MetronomeSettings(Clone)/Root/Key3");
		Assert.False(Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.SecondaryScreens.None, GUIStarterAndLoader.currentSecondaryMenu);
		Assert.Equal(3, MainMetronome.Instance.currentKey);
		Assert.True(GameObject.Find("MetronomeSettings(Clone)/Root/Key3/Tick").activeSelf);
		Assert.False(GameObject.Find("MetronomeSettings(Clone)/Root/Key0/Tick").activeSelf);
	}

	[Fact]
	public void LibrarySettingsSwitchTheInstrumentAndKeepFingeringAndRotationAfterARestart()
	{
		string prefs = StartTests.NewPrefs();
		Launch(prefs);
		OpenTool("Library");
		Press(Top + "Gear");
		Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Fingering");
		Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Rotation");
		Press("Canvas/Fullscreen/LibrarySettings(Clone)/Root/Ukulele");
		Assert.False(Shown("Canvas/Fullscreen/LibrarySettings(Clone)"));
		Assert.True(GameObject.Find("LibrarySettings(Clone)/Root/Ukulele/Icon").activeSelf);
		Assert.False(GameObject.Find("LibrarySettings(Clone)/Root/Guitar/Icon").activeSelf);
		Escape();
		Escape();
		Assert.True(EngineHost.Quit);

		Launch(prefs);
		OpenTool("Library");
		Press(Top + "Gear");
		Assert.Equal(1, GameObject.Find("LibrarySettings(Clone)/Root/Fingering/Slider").GetComponent<Slider>().value);
		Assert.Equal(1, GameObject.Find("LibrarySettings(Clone)/Root/Rotation/Slider").GetComponent<Slider>().value);
		EngineHost.PrefsFile = null;
	}

	[Fact]
	public void SharpFlatButtonFlipsItsSymbol()
	{
		Launch();
		MainLibrary.sharp = true;
		OpenTool("Library");
		Text symbol = GameObject.Find(Top + "SharpFlat/Text").GetComponent<Text>();
		Assert.Equal("♭", symbol.text);
		Press(Top + "SharpFlat");
		Assert.Equal("♯", symbol.text);
		Assert.False(MainLibrary.sharp);
	}

	static void RaiseTopBar(string title, GlobalState.AndroidTopBarIcon icons)
	{
		Delegate handlers = (Delegate)typeof(ToolsMain).GetField("OnChangeStatusOfTopBar", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		handlers.DynamicInvoke(title, icons);
		EngineHost.Run(1f);
	}

	[Fact]
	public void TopBarShowsThreeDotsOverGearAndFlatSharpApart()
	{
		Launch();
		RaiseTopBar("metronomeTitle", GlobalState.AndroidTopBarIcon.ThreeDots | GlobalState.AndroidTopBarIcon.Gear | GlobalState.AndroidTopBarIcon.FlatSharp);
		Assert.True(Shown(Top + "ThreeDots"));
		Assert.False(Shown(Top + "Gear"));
		Assert.True(Shown(Top + "SharpFlat"));

		RaiseTopBar("libraryTitle", GlobalState.AndroidTopBarIcon.Gear);
		Assert.False(Shown(Top + "ThreeDots"));
		Assert.True(Shown(Top + "Gear"));
		Assert.False(Shown(Top + "SharpFlat"));
		Assert.Equal("Chord Library", Title());

		RaiseTopBar(string.Empty, GlobalState.AndroidTopBarIcon.None);
		Assert.False(Shown(Top + "Gear"));
		Assert.True(Shown(Top + "Logo"));
		Assert.False(Shown(Top + "BackAndTitle"));
	}

	[Fact]
	public void BackKeyClosesToolSettingsThenGoesToToolsThenQuits()
	{
		Launch();
		OpenTool("Library");
		Press(Top + "Gear");
		Escape();
		Assert.False(Shown("Canvas/Fullscreen/LibrarySettings(Clone)"));
		Assert.Equal(GlobalState.MainScreens.Library, GUIStarterAndLoader.currentMenu);
		Assert.Equal("Chord Library", Title());

		Escape();
		OpenTool("Metronome");
		Press(Top + "ThreeDots");
		Escape();
		Assert.False(Shown("Canvas/Fullscreen/MetronomeSettings(Clone)"));
		Assert.Equal(GlobalState.MainScreens.Metronome, GUIStarterAndLoader.currentMenu);

		Escape();
		Assert.Equal(GlobalState.MainScreens.Tools, GUIStarterAndLoader.currentMenu);
		Assert.True(Shown("Canvas/Fullscreen/ToolsMain(Clone)"));
		Assert.True(Shown(Top + "Logo"));
		Assert.False(EngineHost.Quit);

		Escape();
		Assert.True(EngineHost.Quit);
	}

	[Fact]
	public void ScrollingDownHidesTheBarsAndScrollingUpShowsThem()
	{
		Launch();
		ScrollViewAnimator_Sender list = new GameObject("List").AddComponent<ScrollViewAnimator_Sender>();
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
		menu.SetActive(false);
		MainMenuButton_iOS tuner = IOSButton(menu, GlobalState.MainScreens.Tuner);
		MainMenuButton_iOS tools = IOSButton(menu, GlobalState.MainScreens.Tools);
		MainMenuButton_iOS library = IOSButton(menu, GlobalState.MainScreens.Library);
		menu.SetActive(true);
		EngineHost.Run(0.5f);
		Assert.False(library.gameObject.activeSelf);
		Color lit = tuner.GetComponent<Image>().color;
		Assert.NotEqual(lit, tools.GetComponent<Image>().color);

		tools.Pressed();
		EngineHost.Run(0.5f);
		Assert.Contains("anim iOS/Tools: ShowTools", EngineHost.Trace);

		tuner.Pressed();
		EngineHost.Run(0.5f);
		Assert.Contains("anim iOS/Tools: HideTools", EngineHost.Trace);
		Assert.Equal(lit, tuner.GetComponent<Image>().color);
	}
}
