using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PopupTests {

	static void Launch(string prefs, bool intro) {
		EngineHost.PrefsFile = prefs;
		NoodlePermissionGranter.Granted = NoodlePermissionGranter.HostAnswer = true;
		EngineHost.Reset();
		// A new launch is a new process: no popup is open.
		WarningPopup.warningActive = PermissionPopup.permissionActive = RateWindow.rateWindow = PromodePopup.popupActive = PopupsWindow.popupActive = false;
		if (!intro) {
			PlayerPrefs.SetInt("showCarosel", 1);
		}
		MainScene.Build();
		EngineHost.Run(2f);
	}

	static bool Shown(string path) {
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	static string TextOf(string path) {
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	static void Press(string path) {
		Assert.True(EngineHost.PressButton(path));
		EngineHost.Run(1f);
	}

	// The tuner path shows these popups through these two methods of the shell.
	static void ShellShows(string method) {
		typeof(GUIStarterAndLoader).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GUIStarterAndLoader.Instance, null);
		EngineHost.Run(1f);
	}

	[Fact]
	public void WarningShowsLocalizedTextAndEscapeClosesItEndingTheTutorial() {
		Launch(null, false);
		TutorialScript.tutorialState = TutorialScript.Tutorial.AutoMode;
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		Assert.Equal("Pro accuracy", TextOf("Canvas/Popup/Warning(Clone)/Title"));

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.False(Shown("Canvas/Popup/Warning(Clone)"));
		Assert.False(WarningPopup.warningActive);
		Assert.Equal(TutorialScript.Tutorial.None, TutorialScript.tutorialState);
	}

	[Fact]
	public void SavePopupSavesTheTypedText() {
		Launch(null, false);
		string saved = null;
		PopupsWindow.PopupsWindow_Callback<string> onSave = text => saved = text;
		PopupsWindow.OnSave += onSave;
		PopupsWindow.ShowWindow(true, "permissionAgainTitle");
		GameObject.Find("Canvas/Popup/SavePopup(Clone)/InputField/Text").GetComponent<Text>().text = "My tuning";
		Press("Canvas/Popup/SavePopup(Clone)/Save");
		PopupsWindow.OnSave -= onSave;

		Assert.Equal("My tuning", saved);
		Assert.False(Shown("Canvas/Popup/SavePopup(Clone)"));
	}

	[Fact]
	public void ProPopupOkTurnsOnProAccuracyAndExplainsIt() {
		Launch(null, false);
		PromodePopup.ShowWindow(true);
		Press("Canvas/Popup/PromodeTutorial(Clone)/OK");

		Assert.True(GuitarTunaSettings.Instance.proAccuracy);
		Assert.Equal(1, PlayerPrefs.GetInt("ProAccuracy", 0));
		Assert.False(Shown("Canvas/Popup/PromodeTutorial(Clone)"));
		Assert.Equal("Pro accuracy", TextOf("Canvas/Popup/Warning(Clone)/Title"));
		WarningPopup.ShowWarningWindow(false);
	}

	[Fact]
	public void PermissionPopupOffersSettingsWhenTheSystemNoLongerAsksAndEscapeAsksAgain() {
		Launch(null, false);
		NoodlePermissionGranter.CanAsk = false;
		PermissionPopup.ShowPermissionWindow(true, "permissionAgainTitle", "permissionAgainText");
		NoodlePermissionGranter.CanAsk = true;
		EngineHost.Run(1f);
		Press("Canvas/Popup/PermissionPopup(Clone)/Settings");
		Assert.Contains("permission settings opened", EngineHost.Trace);

		int asked = NoodlePermissionGranter.Requests;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.False(Shown("Canvas/Popup/PermissionPopup(Clone)"));
		Assert.Equal(asked + 1, NoodlePermissionGranter.Requests);
	}

	[Fact]
	public void RateFiveSmilesOpensTheStoreAndIsSaved() {
		Launch(null, false);
		ShellShows("ShowRateWindow");
		string rate = "Canvas/Fullscreen/RateGate(Clone)";
		Assert.True(RateWindow.rateWindow);
		Press(rate + "/First/Smile5");
		Assert.True(Shown(rate + "/Good"));
		Press(rate + "/Good/Rate");

		Assert.Contains("market://details?id=com.example.guitartuna", EngineHost.OpenedUrls);
		Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
		Assert.False(RateWindow.rateWindow);
	}

	[Fact]
	public void EscapeClosesTheRatePopup() {
		Launch(null, false);
		ShellShows("ShowRateWindow");
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);

		Assert.False(Shown("Canvas/Fullscreen/RateGate(Clone)"));
		Assert.False(RateWindow.rateWindow);
		Assert.False(EngineHost.Quit);
	}

	[Fact]
	public void RateTwoSmilesPostsTheTypedFeedback() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		TaskCompletionSource<string> received = new TaskCompletionSource<string>();
		Task.Run(() => {
			while (server.IsListening) {
				HttpListenerContext context = server.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				context.Response.Close();
				if (context.Request.Url.AbsolutePath == "/tuner/feedback") {
					received.TrySetResult(body);
				}
			}
		});
		EngineHost.HttpRedirect = "http://127.0.0.1:" + port;
		try {
			Launch(null, false);
			ShellShows("ShowRateWindow");
			string rate = "Canvas/Fullscreen/RateGate(Clone)";
			Press(rate + "/First/Smile2");
			Assert.True(Shown(rate + "/Bad"));
			Assert.False(Shown(rate + "/Good"));
			Assert.Equal("You can type here", TextOf(rate + "/Bad/Feedback/Text"));
			GameObject.Find(rate + "/Bad/Feedback/Text").GetComponent<Text>().text = "Needle \"jumps\"";
			Press(rate + "/Bad/Submit");
			for (int i = 0; i < 100 && !received.Task.IsCompleted; i++) {
				EngineHost.Run(0.1f);
			}

			Assert.Contains("\"email\": \"No email\"", received.Task.Result);
			Assert.Contains("\"rating\": \"2\", \"feedback\": \"Needle \\\"jumps\\\"\"", received.Task.Result);
			Assert.Equal(2, PlayerPrefs.GetInt("Rated", 0));
			Assert.Equal("Thank you for your feedback!", TextOf("Canvas/Popup/Warning(Clone)/Text"));
			WarningPopup.ShowWarningWindow(false);
		} finally {
			EngineHost.HttpRedirect = null;
			server.Stop();
		}
	}

	[Fact]
	public void TunedPopupLeadsToTheSongsOnce() {
		Launch(null, false);
		ShellShows("ShowTunedWindow");
		Press("Canvas/Fullscreen/YSTuned(Clone)/Open");

		Assert.Equal(GlobalState.MainScreens.Songs, GUIStarterAndLoader.currentMenu);
		Assert.False(Shown("Canvas/Fullscreen/YSTuned(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("TunedYS", 0));
	}

	[Fact]
	public void IntroPagesByArrowsKeysDragAndWheelWithTheDotsFollowing() {
		Launch(null, true);
		string intro = "Canvas/Background/IntroScreen(Clone)";
		SnappingScrollView scroll = GameObject.Find(intro + "/Scroll").GetComponent<SnappingScrollView>();
		Press(intro + "/Right");
		Assert.Equal(1, scroll.CurrentPage);
		Assert.Equal(Color.white, GameObject.Find(intro + "/Dots/1").GetComponent<Image>().color);
		Assert.Equal(Color.grey, GameObject.Find(intro + "/Dots/0").GetComponent<Image>().color);
		Assert.Equal(-720f, scroll.ScrollRect.content.anchoredPosition.x, 0);

		EngineHost.PressKey(KeyCode.RightArrow);
		EngineHost.Run(1f);
		Assert.Equal(2, scroll.CurrentPage);

		PointerEventData flick = new PointerEventData(null) { pressPosition = new Vector2(200, 0), position = new Vector2(600, 0) };
		scroll.OnBeginDrag(flick);
		scroll.OnEndDrag(flick);
		Assert.Equal(1, scroll.CurrentPage);

		scroll.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(-2, 0) });
		scroll.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(-2, 0) });
		Assert.Equal(2, scroll.CurrentPage);
		Assert.Contains("anim " + intro + "/Scroll/Content/Page3: Slide3", EngineHost.Trace);
	}

	[Fact]
	public void IntroLastPageAsksForThePermissionThenOpensTheMenus() {
		Launch(null, true);
		NoodlePermissionGranter.Granted = false;
		string intro = "Canvas/Background/IntroScreen(Clone)";
		GameObject.Find(intro + "/Scroll").GetComponent<SnappingScrollView>().NavigateToPage(3);
		Press(intro + "/Scroll/Content/Page4/Continue");
		EngineHost.Run(2f);

		Assert.Contains("permission request RECORD_AUDIO", EngineHost.Trace);
		Assert.False(Shown(intro));
		Assert.True(Shown("Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)"));
	}

	[Fact]
	public void OtherLanguagesFallBackToEnglishAndAMissingKeyShowsItself() {
		EngineHost.SystemLanguage = SystemLanguage.German;
		try {
			Launch(null, false);
		} finally {
			EngineHost.SystemLanguage = SystemLanguage.English;
		}
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "noSuchKey");
		EngineHost.Run(1f);

		Assert.Equal("German", Localization.language);
		Assert.Equal("Pro accuracy", TextOf("Canvas/Popup/Warning(Clone)/Title"));
		Assert.Equal("noSuchKey", TextOf("Canvas/Popup/Warning(Clone)/Text"));
		WarningPopup.ShowWarningWindow(false);
	}

	[Fact]
	public void FontsFollowTheLanguage() {
		Launch(null, false);
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		Assert.Equal("Roboto-Bold-Android", GameObject.Find("Canvas/Popup/Warning(Clone)/Title").GetComponent<Text>().font.name);
		Assert.Equal("Roboto-Regular", GameObject.Find("Canvas/Popup/Warning(Clone)/Text").GetComponent<Text>().font.name);
		WarningPopup.ShowWarningWindow(false);

		EngineHost.SystemLanguage = SystemLanguage.Japanese;
		try {
			Launch(null, false);
		} finally {
			EngineHost.SystemLanguage = SystemLanguage.English;
		}
		WarningPopup.ShowWarningWindow(true, "proAccuracy", "proPopup");
		EngineHost.Run(1f);
		Assert.Equal("Japanese", GameObject.Find("Canvas/Popup/Warning(Clone)/Text").GetComponent<Text>().font.name);
		WarningPopup.ShowWarningWindow(false);
	}

	[Fact]
	public void RedDotGoesAfterTheFirstVisitAndStaysGoneAfterARestart() {
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		string tools = "Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/Tools";
		Launch(prefs, false);
		Assert.Equal("2", GameObject.Find(tools + "/RedDot/Count").GetComponent<UILabel>().text);

		Press(tools);
		Press("Canvas/Fullscreen/ToolsMain(Clone)/Metronome");
		Assert.Equal("1", GameObject.Find(tools + "/RedDot/Count").GetComponent<UILabel>().text);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.False(Shown("Canvas/Fullscreen/ToolsMain(Clone)/Metronome/RedDot"));
		Assert.True(Shown("Canvas/Fullscreen/ToolsMain(Clone)/Library/RedDot"));
		Press("Canvas/Fullscreen/ToolsMain(Clone)/Library");
		Assert.False(Shown(tools + "/RedDot"));

		// The engine saves the prefs when the app goes to the background.
		PlayerPrefs.Save();
		Launch(prefs, false);
		Assert.False(Shown(tools + "/RedDot"));
		File.Delete(prefs);
		EngineHost.PrefsFile = null;
	}
}
