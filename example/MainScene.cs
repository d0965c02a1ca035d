// The host's part: builds the main scene's root that the scripts expect to find (the engine's
// scene file is not part of this code).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene root in code: a Managers object carrying the app's manager components, an empty
/// MicSignalProcessor object, and a UI canvas whose panels are wired into GUIStarterAndLoader.
/// </summary>
public static class MainScene {

	public static GameObject Build() {
		GameObject managers = new GameObject("Managers");
		// Kept inactive while components are added, so none of them wakes until activation, after
		// the font fields below are set.
		managers.SetActive(false);
		managers.AddComponent<LanguageScript>();
		FontManager fonts = managers.AddComponent<FontManager>();
		fonts.androidLight = Resources.Load<Font>("Fonts/Roboto-Light-Android");
		fonts.androidRegular = Resources.Load<Font>("Fonts/Roboto-Regular-Android");
		fonts.androidMedium = Resources.Load<Font>("Fonts/Roboto-Medium-Android");
		fonts.androidBold = Resources.Load<Font>("Fonts/Roboto-Bold-Android");
		fonts.asianFont = Resources.Load<Font>("Fonts/Asian");
		fonts.japaneseFont = Resources.Load<Font>("Fonts/Japanese");
		managers.AddComponent<GuitarTunaSettings>();
		managers.AddComponent<FlurryStuff>();
		managers.AddComponent<GuitarTunaInitializer>();
		managers.AddComponent<MicrophoneHandler>();
		managers.AddComponent<MetricsManager>();
		managers.AddComponent<FacebookStuff>();
		managers.AddComponent<InternetChecker>();
		managers.SetActive(true);

		// Created with no components; only its name is set.
		new GameObject("MicSignalProcessor");

		GameObject canvas = new GameObject("Canvas");
		// Inactive for the same reason: GUIStarterAndLoader gets all its panel fields before it
		// wakes.
		canvas.SetActive(false);
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<GraphicRaycaster>();
		canvas.AddComponent<MouseAndTouchPosition>();
		GUIStarterAndLoader gui = canvas.AddComponent<GUIStarterAndLoader>();
		gui.panel_Background = Panel(canvas, "Background");
		gui.panel_Fullscreen = Panel(canvas, "Fullscreen");
		gui.panel_1Part = Panel(canvas, "1Part");
		gui.panel_2Parts_Top = Panel(canvas, "2Parts_Top");
		gui.panel_2Parts_Bottom = Panel(canvas, "2Parts_Bottom");
		gui.panel_iOS_MainMenu = Panel(canvas, "iOS_MainMenu");
		gui.panel_Android_TopMainMenu = Panel(canvas, "Android_TopMainMenu");
		// This panel goes under the Android top menu panel, not under the canvas.
		Panel(gui.panel_Android_TopMainMenu.gameObject, "Empty");
		gui.panel_Android_BottomMainMenu = Panel(canvas, "Android_BottomMainMenu");
		gui.panel_Popup = Panel(canvas, "Popup");
		// Activating here wakes the canvas components in one go, with every panel already in
		// place.
		canvas.SetActive(true);
		return canvas;
	}

	/// <summary>
	/// Makes a child object whose anchors span the whole parent and whose size delta is zero, so it
	/// fills its parent, and returns its transform.
	/// </summary>
	private static Transform Panel(GameObject parent, string name) {
		GameObject panel = new GameObject(name);
		RectTransform rect = panel.AddComponent<RectTransform>();
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;
		panel.transform.SetParent(parent.transform);
		return panel.transform;
	}
}
