using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests {

	/// <summary>
	/// The RectTransform lets Graphic.rectTransform and layout code find a UI rect. SetParent with
	/// false keeps the local values instead of the world position.
	/// </summary>
	static GameObject Ui(string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Screen fields are static, so any change here lasts into later tests unless it is put back.
	/// </summary>
	static void SetScreen(int width, int height, float dpi) {
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
	}

	static void DefaultScreen() {
		SetScreen(1080, 1920, 420f);
	}

	[Fact]
	public void GradientColoursTheLeftEndAndTheRightEnd() {
		EngineHost.Reset();
		GameObject bar = Ui("Bar", null);
		bar.AddComponent<Image>();
		ColorGradient gradient = bar.AddComponent<ColorGradient>();
		gradient.LeftColor = new Color32(255, 0, 0, 255);
		gradient.RightColor = new Color32(0, 0, 255, 255);
		VertexHelper mesh = new VertexHelper();
		mesh.AddVert(new Vector3(-50, -10), Color.white, Vector2.zero);
		mesh.AddVert(new Vector3(-50, 10), Color.white, Vector2.zero);
		mesh.AddVert(new Vector3(50, 10), Color.white, Vector2.zero);
		mesh.AddVert(new Vector3(50, -10), Color.white, Vector2.zero);
		mesh.AddTriangle(0, 1, 2);
		mesh.AddTriangle(2, 3, 0);

		// Vertex 1, on the left at x = -50, must end red, and vertex 3, on the right at x = 50,
		// must end blue.
		gradient.ModifyMesh(mesh);

		UIVertex left = new UIVertex(), right = new UIVertex();
		mesh.PopulateUIVertex(ref left, 1);
		mesh.PopulateUIVertex(ref right, 3);
		Assert.Equal(new Color32(255, 0, 0, 255), left.color);
		Assert.Equal(new Color32(0, 0, 255, 255), right.color);
	}

	[Fact]
	public void ParticlesSpawnUnderTheEmitterThenFadeAndGo() {
		EngineHost.Reset();
		// The template sits under an inactive parent so it never runs on its own. The emitter
		// stays inactive while its fields are filled, so the spawn that happens on activation
		// already sees six particles and the star template.
		GameObject templates = new GameObject("Templates");
		templates.SetActive(false);
		GameObject star = Ui("Star", templates.transform);
		star.AddComponent<Image>();
		star.AddComponent<NewParticalSystemItem>();
		GameObject emitter = Ui("Emitter", null);
		emitter.SetActive(false);
		NewParticalSystem particles = emitter.AddComponent<NewParticalSystem>();
		particles.particals = new GameObject[] { star };
		particles.amountOfParticles = 6;

		emitter.SetActive(true);
		Assert.Equal(6, emitter.transform.childCount);

		// After 1.2 s every particle is partly transparent and smaller than scale 1; after 2 s
		// more, all six have been removed.
		EngineHost.Run(1.2f);
		foreach (Transform particle in emitter.transform) {
			Assert.True(particle.GetComponent<Image>().color.a < 1f);
			Assert.True(particle.localScale.x < 1f);
		}
		EngineHost.Run(2f);
		Assert.Equal(0, emitter.transform.childCount);
	}

	[Fact]
	public void RippleAppearsUnderThePressAndGoes() {
		EngineHost.Reset();
		GameObject canvas = Ui("Canvas", null);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<GraphicRaycaster>();
		canvas.AddComponent<MouseAndTouchPosition>();
		GameObject row = Ui("Row", canvas.transform);
		((RectTransform)row.transform).anchoredPosition = new Vector2(0, 200);
		((RectTransform)row.transform).sizeDelta = new Vector2(300, 80);
		row.AddComponent<Image>();
		AndroidMaterialDesineEffect effect = row.AddComponent<AndroidMaterialDesineEffect>();
		row.AddComponent<Button>().onClick.AddListener(effect.Pressed);
		// One Step lets the new components start before any input arrives.
		EngineHost.Step();

		// The mouse position is set before the key press, and a Step runs before the button press.
		// This way the point is recorded by the time Pressed spawns the ripple, which must sit
		// exactly there and be gone within 0.2 s.
		Input.mousePosition = new Vector3(100, 210, 0);
		EngineHost.PressKey(KeyCode.Mouse0);
		EngineHost.Step();
		EngineHost.PressButton("Canvas/Row");

		Transform ripple = row.transform.Find("MaterialDesingEffect1(Clone)");
		Assert.NotNull(ripple);
		Assert.Equal(new Vector3(100, 210, 0), ripple.position);
		EngineHost.Run(0.2f);
		Assert.Null(row.transform.Find("MaterialDesingEffect1(Clone)"));
	}

	/// <summary>
	/// dpTablet is the value the scaler writes to the chosen edge or position.
	/// </summary>
	static RectTransform DpScaled(AndroidDPScaler.Position position, int dp) {
		GameObject go = Ui(position.ToString(), null);
		AndroidDPScaler scaler = go.AddComponent<AndroidDPScaler>();
		scaler.position = position;
		scaler.dpTablet = dp;
		return (RectTransform)go.transform;
	}

	[Fact]
	public void DpScalerSetsTheEdgeOrPositionOnTabletsOnly() {
		EngineHost.Reset();
		try {
			// At 1200×1920, 240 dpi, the values land as given with no dpi conversion: 24 on the
			// left offset, 32 on the top, -48 on the y position. The other coordinate keeps its
			// prior ±50.
			SetScreen(1200, 1920, 240f);
			RectTransform left = DpScaled(AndroidDPScaler.Position.Left, 24);
			RectTransform top = DpScaled(AndroidDPScaler.Position.Top, 32);
			RectTransform posY = DpScaled(AndroidDPScaler.Position.PosY, -48);
			EngineHost.Step();
			Assert.Equal(new Vector2(24, -50), left.offsetMin);
			Assert.Equal(new Vector2(50, 32), top.offsetMax);
			Assert.Equal(new Vector3(0, -48, 0), posY.anchoredPosition3D);

			// On the default phone screen the Right scaler leaves offsetMax at (50, 50), so the
			// tablet value is skipped.
			DefaultScreen();
			RectTransform onPhone = DpScaled(AndroidDPScaler.Position.Right, 24);
			EngineHost.Step();
			Assert.Equal(new Vector2(50, 50), onPhone.offsetMax);
		} finally {
			DefaultScreen();
		}
	}

	/// <summary>
	/// The tablet argument goes into deviceType, which selects the tablet behaviour in ResizeGUI.
	/// </summary>
	static Transform Resized(Transform anchor, ResizeGUI.Type type, ResizeGUI.Relatively relatively, bool tablet) {
		GameObject go = new GameObject(type + "-" + relatively);
		go.transform.SetParent(anchor, false);
		ResizeGUI resize = go.AddComponent<ResizeGUI>();
		resize.type = type;
		resize.relatively = relatively;
		resize.deviceType = tablet;
		return go.transform;
	}

	static void AssertScale(Vector3 expected, Transform t) {
		Assert.Equal(expected.x, t.localScale.x, 3);
		Assert.Equal(expected.y, t.localScale.y, 3);
		Assert.Equal(expected.z, t.localScale.z, 3);
	}

	[Fact]
	public void ResizeGuiScalesEachModeForPhoneAndTablet() {
		EngineHost.Reset();
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.localPosition = new Vector3(100, 50, 0);
		try {
			DefaultScreen();
			Transform squareX = Resized(anchor.transform, ResizeGUI.Type.Square, ResizeGUI.Relatively.X, false);
			Transform squareBoth = Resized(anchor.transform, ResizeGUI.Type.Square, ResizeGUI.Relatively.Both, false);
			EngineHost.Step();
			AssertScale(new Vector3(2.7f, 2.7f, 1.6f), squareX);
			AssertScale(new Vector3(2.7f, 3.2f, 1.6f), squareBoth);

			// On a 2048×1536 tablet, Normal/Both scales to 4 and doubles its own local position
			// from (256, 192) to (512, 384), and FullScreen/No scales to 3.
			SetScreen(2048, 1536, 264f);
			Transform normal = Resized(anchor.transform, ResizeGUI.Type.Normal, ResizeGUI.Relatively.Both, true);
			normal.localPosition = new Vector3(256, 192, 0);
			Transform full = Resized(anchor.transform, ResizeGUI.Type.FullScreen, ResizeGUI.Relatively.No, true);
			EngineHost.Run(0.5f);
			AssertScale(new Vector3(4f, 4f, 2f), normal);
			Assert.Equal(new Vector3(512, 384, 0), normal.localPosition);
			AssertScale(new Vector3(3f, 3f, 1f), full);
		} finally {
			DefaultScreen();
		}
	}

	/// <summary>
	/// Each call adds a new object for a new screen size at 264 dpi and reads its x scale after 0.2
	/// s; objects from earlier calls stay in the scene.
	/// </summary>
	static float NewResizeScale(int width, int height, bool deviceType) {
		SetScreen(width, height, 264f);
		GameObject go = new GameObject("Resized");
		go.AddComponent<NewResizeGUI>().deviceType = deviceType;
		EngineHost.Run(0.2f);
		return go.transform.localScale.x;
	}

	[Fact]
	public void NewResizeGuiShrinksInStepsOfTheScreenRatio() {
		EngineHost.Reset();
		try {
			// The 4:3 screen (ratio 1.333) keeps scale 1. Smaller ratios shrink it: 1.25 gives
			// 0.945 and about 1.167 gives 0.835. The phone ratios 1.778 and 2.0 give 0.829 and
			// 0.658.
			Assert.Equal(1f, NewResizeScale(2048, 1536, true), 3);
			Assert.Equal(0.945f, NewResizeScale(2000, 1600, true), 3);
			Assert.Equal(0.835f, NewResizeScale(1400, 1200, true), 3);
			Assert.Equal(0.829f, NewResizeScale(1080, 1920, false), 3);
			Assert.Equal(0.658f, NewResizeScale(1080, 2160, false), 3);
		} finally {
			DefaultScreen();
		}
	}

	[Fact]
	public void AlphaChangerFadesToItsEndThenHides() {
		EngineHost.Reset();
		GameObject go = Ui("Flash", null);
		// Fields are set while the object is inactive, so animateOnEnable starts the fade when it
		// is activated.
		go.SetActive(false);
		UGUI_AlphaChanger changer = go.AddComponent<UGUI_AlphaChanger>();
		changer.Image = go.AddComponent<Image>();
		changer.animateOnEnable = true;
		changer.hideAfterAnimation = true;
		go.SetActive(true);
		Assert.Equal(1f, changer.Image.color.a);

		// At 0.5 s the image is part faded and still active; by 2.5 s it is fully transparent and
		// hideAfterAnimation has deactivated it.
		EngineHost.Run(0.5f);
		Assert.True(changer.Image.color.a < 1f && go.activeSelf);
		EngineHost.Run(2f);
		Assert.Equal(0f, changer.Image.color.a);
		Assert.False(go.activeSelf);
	}

	/// <summary>
	/// Paths to the clones the example scene instantiates; Find needs the exact "(Clone)" names.
	/// </summary>
	const string Top = "Canvas/Android_TopMainMenu/TopMainMenu_Android(Clone)/";
	const string Bottom = "Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone)/";
	const string Settings = "Canvas/Fullscreen/TunerSettings(Clone)/";

	static RectTransform Rect(string path) {
		return (RectTransform)GameObject.Find(path).transform;
	}

	/// <summary>
	/// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corner 0 gives the
	/// bottom edge's y and corner 1 the top edge's.
	/// </summary>
	static float Edge(RectTransform rect, int corner) {
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners(corners);
		return corners[corner].y;
	}

	// The tuner settings screen fits between the bars' markers while the app is on the tuner.
	[Fact]
	public void SettingsFollowTheBarsOnTheTunerAndStopElsewhere() {
		App.Launch();
		App.Press(Top + "Gear");
		// TrimEnd drops the trailing slash so the path names the bar clone itself, which is moved
		// 400 up or down.
		Rect(Top.TrimEnd('/')).anchoredPosition += new Vector2(0, 400);
		Rect(Bottom.TrimEnd('/')).anchoredPosition -= new Vector2(0, 400);
		EngineHost.Run(0.2f);

		RectTransform root = Rect(Settings + "Root");
		float top = Rect(Top + "TopBar").position.y, bottom = Rect(Bottom + "BottomBar").position.y;
		// The top menu's bottom edge lies on TopBar's y. The settings root must stretch from that
		// line down to BottomBar's y, and the settings' own TopBar must sit on the main one.
		Assert.Equal(Edge(Rect(Top.TrimEnd('/')), 0), top, 3);
		Assert.Equal(Rect(Top + "TopBar").position, Rect(Settings + "TopBar").position);
		Assert.Equal(top, Edge(root, 1), 3);
		Assert.Equal(bottom, Edge(root, 0), 3);

		// After switching to Tools, the follow components are gone, so moving the top bar again
		// leaves positionTop and the root's top edge at the old value.
		App.Press(Bottom + "Tools");
		EngineHost.Run(2f);
		Rect(Top.TrimEnd('/')).anchoredPosition -= new Vector2(0, 100);
		EngineHost.Run(0.2f);
		Assert.Null(GameObject.Find(Top + "TopBar").GetComponent<FlyingPoint_DP>());
		Assert.Null(root.GetComponent<FlyingPointChecker_TopBottom>());
		Assert.Equal(top, FlyingPoint_DP.positionTop.y, 3);
		Assert.Equal(top, Edge(root, 1), 3);
	}

	[Fact]
	public void SettingsRowsTakeTheBarHeightAndTheTopBarColumns() {
		App.Launch();
		App.Press(Top + "Gear");
		string first = Settings + "Root/FirstScreen/";

		// Root's offsetMax.y equals the drop from the settings clone's top edge to TopBar, and it
		// serves as row height. Tunings sits at 0, Hand one row up and Privaren eight rows up, and
		// Hand is one row shorter than Template.
		float size = Rect(Settings + "Root").offsetMax.y;
		Assert.Equal(Rect(Top + "TopBar").position.y - Edge(Rect(Settings.TrimEnd('/')), 1), size, 3);
		Assert.False(GameObject.Find(first + "Template").activeSelf);
		Assert.Equal(Vector3.zero, Rect(first + "Tunings").anchoredPosition3D);
		Assert.Equal(new Vector3(0, size, 0), Rect(first + "Hand").anchoredPosition3D);
		Assert.Equal(new Vector3(0, 8 * size, 0), Rect(first + "Privaren").anchoredPosition3D);
		Assert.Equal(new Vector2(Rect(first + "Template").sizeDelta.x, -size), Rect(first + "Hand").sizeDelta);

		float icon = Rect(Top + "RightIcon").position.x - Rect(Top + "LeftIcon").position.x;
		RectTransform slider = Rect(first + "Mute/Root/Slider");
		// The slider's x scale is the gap between the top bar's two icons divided by 80, and its x
		// offset places it under RightObject. The iOS variant under it stays inactive.
		Assert.Equal(icon / 80f, slider.localScale.x, 3);
		Assert.Equal(Rect(Top + "RightObject").position.x - Rect(first.TrimEnd('/')).position.x, slider.anchoredPosition.x, 3);
		Assert.False(GameObject.Find(first + "Mute/Root/Slider/iOS").activeSelf);
		Assert.Equal(1f, GameObject.Find(first.TrimEnd('/')).GetComponent<CanvasGroup>().alpha);
		Assert.Equal(1f, GameObject.Find(Settings + "Root/iOS").GetComponent<CanvasGroup>().alpha);
	}

	/// <summary>
	/// Each call relaunches the app on the given screen and opens settings.
	/// </summary>
	static float SliderScale(int width, int height, float dpi) {
		SetScreen(width, height, dpi);
		App.Launch();
		App.Press(Top + "Gear");
		return Rect(Settings + "Root/FirstScreen/Mute/Root/Slider").localScale.x;
	}

	// The canvas is the screen in dp, so the top bar's icon columns, and the rows' sliders, follow its width.
	[Fact]
	public void SettingsRowsFollowTheScreenWidthInDp() {
		try {
			// 420 dpi is 420/160 = 2.625 pixels per dp and 264 dpi is 1.65. So the phone is
			// 1080/2.625 ≈ 411 dp wide and the tablet 1536/1.65 ≈ 931 dp, and the slider scales
			// must keep that ratio, about 2.26.
			float phone = SliderScale(1080, 1920, 420f), tablet = SliderScale(1536, 2048, 264f);
			Assert.Equal((1536 / 1.65f) / (1080 / 2.625f), tablet / phone, 3);
		} finally {
			DefaultScreen();
		}
	}

	[Fact]
	public void SameRatioSetsTheHeightFromThePreferredWidth() {
		EngineHost.Reset();
		GameObject page = Ui("Page", null);
		page.AddComponent<LayoutElement>().preferredWidth = 96;
		SetSameRatio same = page.AddComponent<SetSameRatio>();
		same.ratio = 0.5f;
		same.element = page.GetComponent<LayoutElement>();
		EngineHost.Step();
		// preferredWidth 96 times ratio 0.5 gives height 48 after one Step.
		Assert.Equal(new Vector2(96, 48), ((RectTransform)page.transform).sizeDelta);
	}

	[Fact]
	public void LevelsScreenHidesWhenItsScreenCloses() {
		App.Launch();
		App.Press(Bottom + "Games");
		App.Press("Canvas/Fullscreen/GamesMain(Clone)/Levels");
		Assert.True(App.Shown("Canvas/Fullscreen/LevelsMain(Clone)"));
		// Escape must return to GamesMain and leave the levels screen inactive, not merely
		// covered.
		App.Escape();
		Assert.True(App.Shown("Canvas/Fullscreen/GamesMain(Clone)"));
		Assert.False(App.Shown("Canvas/Fullscreen/LevelsMain(Clone)"));
	}

	[Fact]
	public void ScrollingTheShopListHidesTheBarsAndLeavingShowsThem() {
		App.Launch();
		App.Press(Top + "Gear");
		App.Press(Settings + "Root/FirstScreen/Tunings");
		App.Press(Settings + "Root/SecondScreen/Tunings/Shop");
		ScrollRect list = GameObject.Find("Canvas/Fullscreen/ShopMainScroll(Clone)").GetComponent<ScrollRect>();
		list.content.sizeDelta = new Vector2(100, 1000);
		list.verticalNormalizedPosition = 0.5f;
		list.verticalNormalizedPosition = 0.4f;
		list.verticalNormalizedPosition = 0.3f;
		Assert.False(GUIStarterAndLoader.topBarVisible);
		Assert.False(GUIStarterAndLoader.bottomBarVisible);

		// Escape goes back to the Tuner and shows both bars again, and the host Trace must record
		// the bottom bar's show animation.
		App.Escape();
		Assert.Equal(GlobalState.MainScreens.Tuner, GUIStarterAndLoader.currentMenu);
		Assert.True(GUIStarterAndLoader.topBarVisible);
		Assert.True(GUIStarterAndLoader.bottomBarVisible);
		Assert.Contains("anim Canvas/Android_BottomMainMenu/BottomMainMenu_Android(Clone): AndroidBottomBarShow", EngineHost.Trace);
	}
}
