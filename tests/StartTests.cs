/*
 * Covers start-up: the intro on a first launch, then the menus on later launches, with
 * SessionCount counting launches. It also covers the permission popup when the microphone is
 * refused, the menus and tuner once the popup's request is granted, and the back key closing
 * popups newest first before it quits.
 */
using UnityEngine;
using Xunit;

public class StartTests {

	[Fact]
	public void FirstLaunchShowsIntroThenMenusAndCountsSessions() {
		string prefs = App.NewPrefs();
		App.Launch(prefs, true, false);
		Assert.True(App.Shown("Canvas/Background/IntroScreen(Clone)"));
		Assert.False(App.Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));

		// A second launch with the same file skips the intro, shows both menus and leaves
		// SessionCount at 2.
		App.Launch(prefs, true, false);
		Assert.False(App.Shown("Canvas/Background/IntroScreen(Clone)"));
		Assert.True(App.Shown("Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)"));
		Assert.True(App.Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
		Assert.Equal(2, PlayerPrefs.GetInt("SessionCount", 0));
	}

	[Fact]
	public void RefusedPermissionShowsThePopupWhoseOkAsksAgain() {
		// This launch leaves the bottom menu hidden and shows the permission popup instead.
		App.Launch(null, false);
		Assert.False(App.Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
		Assert.True(App.Shown("Canvas/Popup/PermissionPopup(Clone)"));
		Assert.Equal("Microphone access", App.TextOf("Canvas/Popup/PermissionPopup(Clone)/Title"));

		int asked = NoodlePermissionGranter.Requests;
		App.Press("Canvas/Popup/PermissionPopup(Clone)/OK");
		// OK asks exactly once more and closes the popup.
		Assert.Equal(asked + 1, NoodlePermissionGranter.Requests);
		Assert.False(App.Shown("Canvas/Popup/PermissionPopup(Clone)"));
	}

	[Fact]
	public void LaterLaunchGrantFromThePopupOpensTheMenusAndTuner() {
		App.Launch(null, false);
		// With HostAnswer true before OK, the request that OK makes ends with the menus and the
		// tuner open.
		NoodlePermissionGranter.HostAnswer = true;
		App.Press("Canvas/Popup/PermissionPopup(Clone)/OK");
		EngineHost.Run(2f);
		Assert.True(App.Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
		Assert.True(App.Shown("Canvas/Fullscreen/TunerMain(Clone)"));

		App.Press("Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)/Gear");
		Assert.True(App.Shown("Canvas/Fullscreen/TunerSettings(Clone)"));
	}

	[Fact]
	public void BackKeyClosesPopupsInOrderThenQuitsAtTheRoot() {
		App.Launch();
		PopupsWindow.ShowWindow(true, "permissionAgainTitle", "permissionAgainText");
		WarningPopup.ShowWarningWindow(true, "permissionAgainTitle", "permissionAgainText");
		PermissionPopup.ShowPermissionWindow(true, "permissionAgainTitle", "permissionAgainText");

		// Popups close newest first: the permission popup, opened last, goes first, then the
		// warning, then the save popup.
		string[] order = { "Canvas/Popup/PermissionPopup(Clone)", "Canvas/Popup/Warning(Clone)", "Canvas/Popup/SavePopup(Clone)" };
		for (int i = 0; i < order.Length; i++) {
			App.Escape();
			Assert.False(App.Shown(order[i]));
			// The popups still open stay visible, and no Escape quits while a popup is open.
			for (int j = i + 1; j < order.Length; j++) {
				Assert.True(App.Shown(order[j]));
			}
			Assert.False(EngineHost.Quit);
		}
		// With no popup left, Escape at the root quits.
		App.Escape();
		Assert.True(EngineHost.Quit);
	}
}
