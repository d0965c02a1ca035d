using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {

	public static void Launch(string prefs, bool permission) {
		EngineHost.PrefsFile = prefs;
		NoodlePermissionGranter.Granted = NoodlePermissionGranter.HostAnswer = permission;
		EngineHost.Reset();
		MainScene.Build();
		EngineHost.Run(2f);
	}

	public static string NewPrefs() {
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		return prefs;
	}

	static bool Shown(string path) {
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void FirstLaunchShowsIntroThenMenusAndCountsSessions() {
		string prefs = NewPrefs();
		Launch(prefs, true);
		Assert.True(Shown("Canvas/Background/IntroScreen(Clone)"));
		Assert.False(Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));

		Launch(prefs, true);
		Assert.False(Shown("Canvas/Background/IntroScreen(Clone)"));
		Assert.True(Shown("Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)"));
		Assert.True(Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
		Assert.Equal(2, PlayerPrefs.GetInt("SessionCount", 0));
	}

	[Fact]
	public void RefusedPermissionShowsThePopupWhoseOkAsksAgain() {
		string prefs = NewPrefs();
		Launch(prefs, true);
		Launch(prefs, false);
		Assert.False(Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
		Assert.True(Shown("Canvas/Popup/PermissionPopup(Clone)"));
		Assert.Equal("Microphone access", GameObject.Find("Canvas/Popup/PermissionPopup(Clone)/Title").GetComponent<UnityEngine.UI.Text>().text);

		int asked = NoodlePermissionGranter.Requests;
		EngineHost.PressButton("Canvas/Popup/PermissionPopup(Clone)/OK");
		EngineHost.Run(1f);
		Assert.Equal(asked + 1, NoodlePermissionGranter.Requests);
		Assert.False(Shown("Canvas/Popup/PermissionPopup(Clone)"));
	}

	[Fact]
	public void BackKeyClosesPopupsInOrderThenQuitsAtTheRoot() {
		string prefs = NewPrefs();
		Launch(prefs, true);
		Launch(prefs, true);
		PopupsWindow.ShowWindow(true, "permissionAgainTitle", "permissionAgainText");
		WarningPopup.ShowWarningWindow(true, "permissionAgainTitle", "permissionAgainText");
		PermissionPopup.ShowPermissionWindow(true, "permissionAgainTitle", "permissionAgainText");

		string[] order = { "Canvas/Popup/PermissionPopup(Clone)", "Canvas/Popup/Warning(Clone)", "Canvas/Popup/SavePopup(Clone)" };
		for (int i = 0; i < order.Length; i++) {
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Run(1f);
			Assert.False(Shown(order[i]));
			for (int j = i + 1; j < order.Length; j++) {
				Assert.True(Shown(order[j]));
			}
			Assert.False(EngineHost.Quit);
		}
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.True(EngineHost.Quit);
	}
}
