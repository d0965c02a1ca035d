/*
 * Tests the songs list and opening a song. The Songs button fills each entry from list data and
 * PlayerPrefs, and LevelIcon maps a level to its text and band. Offline, the list keeps its
 * placeholders and a warning shows. A song press first plays a video and then loads the gameplay
 * scene behind a loading screen. Start and Close set and restore reachability around a launch, and
 * Close also saves the prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The songs list (levels, stars, skill level, offline warning, video) and opening a song.
public class SongsTests {

	// A returning user starts the app from the example's scene (no intro).
	public static void Start(string prefsFile, NetworkReachability network) {
		EngineHost.InternetReachable = network;
		App.Launch(prefsFile);
	}

	// The app closes: the engine writes the preferences.
	public static void Close() {
		PlayerPrefs.Save();
		// Puts reachability back to the LAN value that other tests expect.
		EngineHost.InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	static GameObject Songs(string path) {
		return GameObject.Find("Canvas/Fullscreen/SongsMain(Clone)/" + path);
	}

	[Fact]
	public void SongsButtonShowsTheListWithLevelsAndSavedStars() {
		App.Launch();
		// Set after launch and before the list opens, so the list reads them: song_102 at 2 lights
		// Star2 on the second entry only, and skill_900 at 6 sets the skill level.
		PlayerPrefs.SetInt("song_102", 2);
		PlayerPrefs.SetInt("skill_900", 6);
		App.Press("BottomMainMenu_Android(Clone)/Songs");

		string[] titles = { "Lesson 1: First Chords", "Lesson 2: Strumming in Time", "Lesson 3: Fingerpicking Ballad" };
		string[] levels = { "2", "7", "12" }, bands = { "Beginner", "Intermediate", "Advanced" };
		for (int i = 0; i < 3; i++) {
			string song = "Song" + (i + 1) + "/";
			Assert.Equal(titles[i], Songs(song + "Title").GetComponent<Text>().text);
			Assert.Equal(levels[i], Songs(song + "Level/Text").GetComponent<Text>().text);
			Assert.Equal(bands[i], Songs(song + "Level/Difficulty").GetComponent<Text>().text);
			Assert.False(Songs(song + "Loading").activeSelf);
			// Star2 shows on Song2 alone, the one with a saved value, and no entry shows Star3.
			Assert.Equal(i == 1, Songs(song + "Star2").activeSelf);
			Assert.False(Songs(song + "Star3").activeSelf);
		}
		Assert.Equal("6", Songs("SkillTest/Level/Text").GetComponent<Text>().text);
		// The fill amount is compared to three decimals.
		Assert.Equal(0.4f, Songs("SkillTest/Level").GetComponent<Image>().fillAmount, 3);

		// No local server answers the connectivity check: eight seconds in, the offline warning.
		Assert.False(App.Shown("Canvas/Popup/Warning(Clone)"));
		// The warning appears only after eight seconds of simulated time.
		EngineHost.Run(8f);
		Assert.True(App.Shown("Canvas/Popup/Warning(Clone)"));
	}

	/// <summary>
	/// Cases at each band edge: -1 gives ? and no band, 5 is still Beginner, 6 and 10 bound
	/// Intermediate, and 11 starts Advanced.
	/// </summary>
	[Theory]
	[InlineData(-1, "?", "")]
	[InlineData(5, "5", "Beginner")]
	[InlineData(6, "6", "Intermediate")]
	[InlineData(10, "10", "Intermediate")]
	[InlineData(11, "11", "Advanced")]
	public void LevelBands(int level, string text, string band) {
		// Reset and a direct prefab load test LevelIcon without launching the app.
		EngineHost.Reset();
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("PrefabsUGUI/Main/2Parts_Bottom/SongsMain"));
		LevelIcon icon = go.transform.Find("Song1/Level").GetComponent<LevelIcon>();
		icon.SetLevel(level);
		Assert.Equal(text, icon.levelText.text);
		Assert.Equal(band, icon.difficultyText.text);
	}

	[Fact]
	public void OfflineTheWarningShowsAndTheListKeepsItsPlaceholders() {
		Start(null, NetworkReachability.NotReachable);
		App.Press("BottomMainMenu_Android(Clone)/Songs");
		Assert.True(App.Shown("Canvas/Popup/Warning(Clone)"));
		Assert.Equal("No internet connection", App.TextOf("Canvas/Popup/Warning(Clone)/Title"));
		// With no network, the first entry keeps its loading placeholder and an empty title.
		Assert.True(Songs("Song1/Loading").activeSelf);
		Assert.Equal("", Songs("Song1/Title").GetComponent<Text>().text);
		// Close restores reachability for later tests.
		Close();
	}

	[Fact]
	public void FirstPressPlaysTheVideoThenASongOpensUpToTheSceneLoadAndClosesBackToSongs() {
		App.Launch();
		App.Press("BottomMainMenu_Android(Clone)/Songs");
		App.Press("SongsMain(Clone)/Song1");
		// The first press opens a single .mp4 URL and loads no scene.
		Assert.Single(EngineHost.OpenedUrls);
		Assert.EndsWith(".mp4", EngineHost.OpenedUrls[0]);
		Assert.Empty(EngineHost.LoadedScenes);

		// The second press goes through EngineHost.PressButton; three seconds later the gameplay
		// scene is loaded once, the loading screen shows, and the list and bottom menu are hidden.
		EngineHost.PressButton("SongsMain(Clone)/Song1");
		EngineHost.Run(3f);
		Assert.Equal(new[] { "YsMainGamePlay" }, EngineHost.LoadedScenes);
		Assert.True(App.Shown("Canvas/Background/LoadingSong(Clone)"));
		Assert.False(App.Shown("Canvas/Fullscreen/SongsMain(Clone)"));
		Assert.False(App.Shown("Canvas/Android_BottomMainMenu"));
		// Song1 is index 0.
		Assert.Equal(0, GUIStarterAndLoader.indexOfSong);

		// The gameplay scene is not written, so only its own close call brings the user back.
		GUIStarterAndLoader.Instance.CloseGamePlay(GlobalState.MainScreens.Songs);
		EngineHost.Run(1f);
		Assert.True(App.Shown("Canvas/Fullscreen/SongsMain(Clone)"));
		Assert.True(App.Shown("Canvas/Android_BottomMainMenu"));
		Assert.False(App.Shown("Canvas/Background/LoadingSong(Clone)"));
	}

	[Fact]
	public void TheLoadingScreenWaitsThroughABriefOfflineMomentUntilTheSongHasLoaded() {
		App.Launch();
		App.Press("BottomMainMenu_Android(Clone)/Songs");
		App.Press("SongsMain(Clone)/Song1");
		// The gameplay scene is not written: its tagged object, still loading, stands in for it.
		GameObject scene = new GameObject("YsMainGamePlay") { tag = "GamePlay" };
		YSMainGamePlay gamePlay = scene.AddComponent<YSMainGamePlay>();
		// A true loadingSong keeps the loading screen up past the three seconds.
		gamePlay.loadingSong = true;
		EngineHost.PressButton("SongsMain(Clone)/Song1");
		EngineHost.Run(3f);
		Assert.True(App.Shown("Canvas/Background/LoadingSong(Clone)"));

		// The network drops for 0.2 seconds while the song is still loading.
		EngineHost.InternetReachable = NetworkReachability.NotReachable;
		EngineHost.Run(0.2f);
		EngineHost.InternetReachable = NetworkReachability.ReachableViaLocalAreaNetwork;
		// The screen is found hidden half a second after loadingSong clears.
		gamePlay.loadingSong = false;
		EngineHost.Run(0.5f);
		Assert.False(App.Shown("Canvas/Background/LoadingSong(Clone)"));
	}
}
