/*
 * Drives the app's popups end to end: each test launches the app and opens a popup, either through
 * its static Show method or through a non-public shell method called by reflection. It then
 * advances simulated time with EngineHost.Run, presses buttons or Escape, and checks shown text,
 * static flags and PlayerPrefs. Tests that need state across launches relaunch with one prefs file
 * from App.NewPrefs, then delete it and clear EngineHost.PrefsFile. Static switches such as the
 * tutorial state and the permission granter's fields are set directly to reach a given branch.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PopupTests {

	// The tuner path shows these popups through these two methods of the shell.
	static void ShellShows(string method) {
		// GetMethod returns null when no non-public instance method has that name, so a renamed
		// shell method makes Invoke throw a NullReferenceException here. The one-second run lets
		// the popup appear before the test looks for it.
		typeof(GUIStarterAndLoader).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GUIStarterAndLoader.Instance, null);
		EngineHost.Run(1f);
	}

	[Fact]
	public void WarningShowsLocalizedTextAndEscapeClosesItEndingTheTutorial() {
		App.Launch();
		// Set before the warning opens so that closing it by Escape has a tutorial to end; the
		// last assertion checks that it falls back to None.
		TutorialScript.tutorialState = TutorialScript.Tutorial.AutoMode;
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		// The title argument is a localization key, not text: proAccuracy comes out as the English
		// title.
		Assert.Equal("Pro accuracy", App.TextOf("Canvas/Popup/Warning(Clone)/Title"));

		App.Escape();
		Assert.False(App.Shown("Canvas/Popup/Warning(Clone)"));
		Assert.False(WarningPopup.warningActive);
		Assert.Equal(TutorialScript.Tutorial.None, TutorialScript.tutorialState);
	}

	[Fact]
	public void SavePopupSavesTheTypedText() {
		App.Launch();
		string saved = null;
		// Kept in a variable so the same delegate can later be removed from the static event.
		PopupsWindow.PopupsWindow_Callback<string> onSave = text => saved = text;
		PopupsWindow.OnSave += onSave;
		PopupsWindow.ShowWindow(true, "permissionAgainTitle");
		EngineHost.TypeText("Canvas/Popup/SavePopup(Clone)/InputField", "My tuning");
		App.Press("Canvas/Popup/SavePopup(Clone)/Save");
		// Removed before the asserts, so a failing assertion does not leave this handler attached
		// to the static event for later tests.
		PopupsWindow.OnSave -= onSave;

		Assert.Equal("My tuning", saved);
		Assert.False(App.Shown("Canvas/Popup/SavePopup(Clone)"));
	}

	[Fact]
	public void ProPopupOfferedInAThirdSessionAndItsOkTurnsOnProAccuracyAndExplainsIt() {
		// One prefs file carries state across the three launches below.
		string prefs = App.NewPrefs();
		App.Launch(prefs);
		// StartTests reads 2 after two launches, so writing 2 and saving here makes the next
		// launch the third session, the one that offers the pro popup.
		PlayerPrefs.SetInt("SessionCount", 2);
		PlayerPrefs.Save();
		App.Launch(prefs);
		// OK closes the offer and opens the pro accuracy warning that explains it.
		App.Press("Canvas/Popup/PromodeTutorial(Clone)/OK");

		Assert.False(App.Shown("Canvas/Popup/PromodeTutorial(Clone)"));
		Assert.Equal("Pro accuracy", App.TextOf("Canvas/Popup/Warning(Clone)/Title"));
		// A further launch reads the prefs file again, so a true proAccuracy shows the choice was
		// stored, not only held in memory.
		App.Launch(prefs);
		Assert.True(GuitarTunaSettings.Instance.proAccuracy);
		// Deleting the file and clearing PrefsFile keep later launches from picking up this test's
		// sessions and settings.
		File.Delete(prefs);
		EngineHost.PrefsFile = null;
	}

	[Fact]
	public void AutoModeWarningShowsOnTheFirstPressOnlyAlsoAfterARestart() {
		string prefs = App.NewPrefs();
		App.Launch(prefs);
		App.Press("TunerMain(Clone)/AutoButton");
		// Compared with the lookup result rather than a literal, so the check holds whatever the
		// English text of autoTutorial is.
		Assert.Equal(Localization.Get("autoTutorial"), App.TextOf("Canvas/Popup/Warning(Clone)/Text"));
		App.Press("Canvas/Popup/Warning(Clone)/OK");

		// Relaunching with the same prefs file shows that the first showing was remembered across
		// sessions.
		App.Launch(prefs);
		App.Press("TunerMain(Clone)/AutoButton");
		Assert.False(App.Shown("Canvas/Popup/Warning(Clone)"));
		File.Delete(prefs);
		EngineHost.PrefsFile = null;
	}

	[Fact]
	public void PermissionPopupOffersSettingsWhenTheSystemNoLongerAsksAndEscapeAsksAgain() {
		App.Launch();
		// With CanAsk false while the popup is built, it offers the Settings button. CanAsk is
		// back to true before Escape, so the request Escape makes can be counted.
		NoodlePermissionGranter.CanAsk = false;
		PermissionPopup.ShowPermissionWindow(true, "permissionAgainTitle", "permissionAgainText");
		NoodlePermissionGranter.CanAsk = true;
		EngineHost.Run(1f);
		App.Press("Canvas/Popup/PermissionPopup(Clone)/Settings");
		Assert.Contains("permission settings opened", EngineHost.Trace);

		int asked = NoodlePermissionGranter.Requests;
		App.Escape();
		Assert.False(App.Shown("Canvas/Popup/PermissionPopup(Clone)"));
		// Escape both closes the popup and asks for the permission again, raising the request
		// count by exactly one.
		Assert.Equal(asked + 1, NoodlePermissionGranter.Requests);
	}

	[Fact]
	public void RateFiveSmilesOpensTheStoreAndIsSaved() {
		App.Launch();
		ShellShows("ShowRateWindow");
		string rate = "Canvas/Fullscreen/RateGate(Clone)";
		// The static flag is already set once the shell's method has run.
		Assert.True(RateWindow.rateWindowActive);
		// Five smiles lead to the Good panel. Its Rate button opens the store page, leaves Rated
		// at 1 and clears the flag.
		App.Press(rate + "/First/Smile5");
		Assert.True(App.Shown(rate + "/Good"));
		App.Press(rate + "/Good/Rate");

		Assert.Contains("market://details?id=com.example.guitartuna", EngineHost.OpenedUrls);
		Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
		Assert.False(RateWindow.rateWindowActive);
	}

	[Fact]
	public void EscapeClosesTheRatePopup() {
		App.Launch();
		ShellShows("ShowRateWindow");
		App.Escape();

		Assert.False(App.Shown("Canvas/Fullscreen/RateGate(Clone)"));
		Assert.False(RateWindow.rateWindowActive);
		// The open rate popup takes the Escape, so the popup closes and the app does not quit, as
		// Escape at the root would make it.
		Assert.False(EngineHost.Quit);
	}

	[Fact]
	public void RateTwoSmilesPostsTheTypedFeedback() {
		// For the whole test the server takes the engine's web requests; disposing it at the end
		// clears the redirect.
		using (TestServer server = new TestServer()) {
			App.Launch();
			ShellShows("ShowRateWindow");
			string rate = "Canvas/Fullscreen/RateGate(Clone)";
			// Two smiles show the Bad panel only, and its feedback field starts with placeholder
			// text.
			App.Press(rate + "/First/Smile2");
			Assert.True(App.Shown(rate + "/Bad"));
			Assert.False(App.Shown(rate + "/Good"));
			Assert.Equal("You can type here", App.TextOf(rate + "/Bad/Feedback/Text"));
			EngineHost.TypeText(rate + "/Bad/Feedback", "Needle \"jumps\"");
			App.Press(rate + "/Bad/Submit");
			// Simulated time advances until the feedback POST arrives, for ten seconds at most.
			// The result is its method, path and body on one line.
			string feedback = server.WaitFor("POST /tuner/feedback");

			Assert.Contains("\"email\": \"No email\"", feedback);
			// Worked example: the typed text Needle "jumps" must reach the body as "feedback":
			// "Needle \"jumps\"", with its quotes escaped for JSON, next to the rating 2. With no
			// email typed, the body carries No email.
			Assert.Contains("\"rating\": \"2\", \"feedback\": \"Needle \\\"jumps\\\"\"", feedback);
			// Rated is 2 after this path, against 1 after the five-smile path.
			Assert.Equal(2, PlayerPrefs.GetInt("Rated", 0));
			Assert.Equal("Thank you for your feedback!", App.TextOf("Canvas/Popup/Warning(Clone)/Text"));
			// WarningPopup holds static state such as warningActive, so the test closes the
			// thank-you warning it left open.
			WarningPopup.ShowWarningWindow(false);
		}
	}

	[Fact]
	public void TunedPopupLeadsToTheSongsOnce() {
		App.Launch();
		ShellShows("ShowTunedWindow");
		App.Press("Canvas/Fullscreen/YSTuned(Clone)/Open");

		Assert.Equal(GlobalState.MainScreens.Songs, GUIStarterAndLoader.currentMenu);
		Assert.False(App.Shown("Canvas/Fullscreen/YSTuned(Clone)"));
		// TunedYS at 1 is what marks the tuned popup as already shown.
		Assert.Equal(1, PlayerPrefs.GetInt("TunedYS", 0));
	}

	[Fact]
	public void IntroPagesByArrowsKeysDragAndWheelWithTheDotsFollowing() {
		App.Launch(null, true, false);
		string intro = "Canvas/Background/IntroScreen(Clone)";
		// The component is read directly so the test can check its page index and call its drag
		// and wheel handlers.
		SnappingScrollView scroll = GameObject.Find(intro + "/Scroll").GetComponent<SnappingScrollView>();
		App.Press(intro + "/Right");
		Assert.Equal(1, scroll.CurrentPage);
		// The dot of the current page turns white and the others grey.
		Assert.Equal(Color.white, GameObject.Find(intro + "/Dots/1").GetComponent<Image>().color);
		Assert.Equal(Color.grey, GameObject.Find(intro + "/Dots/0").GetComponent<Image>().color);
		// Page 1 at x -720 means page n sits at n times -720; zero decimals allows rounding.
		Assert.Equal(-720f, scroll.ScrollRect.content.anchoredPosition.x, 0);

		EngineHost.PressKey(KeyCode.RightArrow);
		EngineHost.Run(1f);
		Assert.Equal(2, scroll.CurrentPage);

		// A flick from x 200 to x 600 moves 400 units to the right, which goes back from page 2 to
		// page 1.
		PointerEventData flick = new PointerEventData(null) { pressPosition = new Vector2(200, 0), position = new Vector2(600, 0) };
		scroll.OnBeginDrag(flick);
		scroll.OnEndDrag(flick);
		Assert.Equal(1, scroll.CurrentPage);

		// Two wheel steps of -2 on x together leave the view on page 2, one past where it was.
		scroll.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(-2, 0) });
		scroll.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(-2, 0) });
		Assert.Equal(2, scroll.CurrentPage);
		// Page indexes start at 0 while page objects are named from 1, so page 2 is Page3 and its
		// Slide3 animation is traced.
		Assert.Contains("anim " + intro + "/Scroll/Content/Page3: Slide3", EngineHost.Trace);

		// The last page's child is hidden: the page list shrinks and the view goes back a page.
		scroll.NavigateToPage(3);
		// Page4 is the page the view is on (index 3), so hiding it removes the current page.
		GameObject.Find(intro + "/Scroll/Content/Page4").SetActive(false);
		scroll.Refresh();
		EngineHost.Run(1f);
		Assert.Equal(2, scroll.CurrentPage);
		// Shrinking the list under the current page must log no line starting with error:.
		Assert.DoesNotContain(EngineHost.Trace, line => line.StartsWith("error:"));
	}

	[Fact]
	public void IntroLastPageAsksForThePermissionThenOpensTheMenus() {
		App.Launch(null, true, false);
		// With Granted false, pressing Continue must ask the system for the permission, which is
		// traced as a RECORD_AUDIO request.
		NoodlePermissionGranter.Granted = false;
		string intro = "Canvas/Background/IntroScreen(Clone)";
		GameObject.Find(intro + "/Scroll").GetComponent<SnappingScrollView>().NavigateToPage(3);
		App.Press(intro + "/Scroll/Content/Page4/Continue");
		// Two seconds let the intro close and the menus open.
		EngineHost.Run(2f);

		Assert.Contains("permission request RECORD_AUDIO", EngineHost.Trace);
		Assert.False(App.Shown(intro));
		Assert.True(App.Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
	}

	[Fact]
	public void OtherLanguagesFallBackToEnglishAndAMissingKeyShowsItself() {
		EngineHost.SystemLanguage = SystemLanguage.German;
		// The try/finally puts English back even if the launch throws, so no later test runs under
		// German.
		try {
			App.Launch();
		} finally {
			EngineHost.SystemLanguage = SystemLanguage.English;
		}
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "noSuchKey");
		EngineHost.Run(1f);

		// Localization reports the system language while the texts come from English.
		Assert.Equal("German", Localization.language);
		Assert.Equal("Pro accuracy", App.TextOf("Canvas/Popup/Warning(Clone)/Title"));
		// A key with no entry is shown as the key itself.
		Assert.Equal("noSuchKey", App.TextOf("Canvas/Popup/Warning(Clone)/Text"));
		WarningPopup.ShowWarningWindow(false);
	}

	[Fact]
	public void FontsFollowTheLanguage() {
		App.Launch();
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		// Under English the title uses the bold Android font and the body uses the regular one.
		Assert.Equal("Roboto-Bold-Android", GameObject.Find("Canvas/Popup/Warning(Clone)/Title").GetComponent<Text>().font.name);
		Assert.Equal("Roboto-Regular", GameObject.Find("Canvas/Popup/Warning(Clone)/Text").GetComponent<Text>().font.name);
		WarningPopup.ShowWarningWindow(false);

		EngineHost.SystemLanguage = SystemLanguage.Japanese;
		try {
			App.Launch();
		} finally {
			EngineHost.SystemLanguage = SystemLanguage.English;
		}
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		// A Japanese launch swaps the body font; only the body is checked here.
		Assert.Equal("Japanese", GameObject.Find("Canvas/Popup/Warning(Clone)/Text").GetComponent<Text>().font.name);
		WarningPopup.ShowWarningWindow(false);
	}

	[Fact]
	public void RedDotGoesAfterTheFirstVisitAndStaysGoneAfterARestart() {
		string prefs = App.NewPrefs();
		string tools = "Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/Tools";
		App.Launch(prefs);
		// The count starts at 2; the steps below take it to 1 after Metronome and hide it after
		// Library.
		Assert.Equal("2", GameObject.Find(tools + "/RedDot/Count").GetComponent<UILabel>().text);

		App.Press(tools);
		App.Press("Canvas/Fullscreen/ToolsMain(Clone)/Metronome");
		Assert.Equal("1", GameObject.Find(tools + "/RedDot/Count").GetComponent<UILabel>().text);
		App.Escape();
		// Back on the Tools screen, the visited Metronome has lost its dot and Library keeps its
		// own.
		Assert.False(App.Shown("Canvas/Fullscreen/ToolsMain(Clone)/Metronome/RedDot"));
		Assert.True(App.Shown("Canvas/Fullscreen/ToolsMain(Clone)/Library/RedDot"));
		App.Press("Canvas/Fullscreen/ToolsMain(Clone)/Library");
		// Visiting the last one hides the bottom menu's dot altogether rather than showing 0.
		Assert.False(App.Shown(tools + "/RedDot"));

		// The engine saves the prefs when the app goes to the background.
		PlayerPrefs.Save();
		App.Launch(prefs);
		// The relaunch reads the saved prefs, so the visits were stored, not only held in memory.
		Assert.False(App.Shown(tools + "/RedDot"));
		File.Delete(prefs);
		EngineHost.PrefsFile = null;
	}
}
