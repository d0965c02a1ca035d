/*
 * Drives a swipeable intro carousel. It sizes the pages from the gap between two marker dots,
 * plays each page's entrance animation the first time the scroll view reaches that page, and on
 * the final button press either closes the intro or asks for microphone permission. The permission
 * result comes back through the static RequestCallback event, which only acts after the button has
 * been pressed. Closing raises OnIntroClosePressed before the object is deactivated a tenth of a
 * second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IntroMain : MonoBehaviour
{
	public Image[] pages;
	public Animation[] slideAnimation;
	public Text allowDescription;
	public Text allowButtonText;

	/// <summary>
	/// Local-space gap between leftDot and rightDot, used as the preferred width of every page.
	/// </summary>
	private float distance;
	private bool continueButtonPressed;

	/// <summary>
	/// Highest page whose animation has played; it starts at -1 so any page index counts as new.
	/// </summary>
	private int prevPage = -1;

	public RectTransform leftDot;
	public RectTransform rightDot;
	public LayoutElement[] layoutElements;
	public HorizontalLayoutGroup horizontalLayoutGroup;

	public SnappingScrollView snappingScrollView;

	public delegate void IntroMain_Callback();
	public static event IntroMain_Callback OnIntroClosePressed;

	//-------------------------------------------------------------------------------

	void Awake()
	{
		NoodlePermissionGranter.RequestCallback += PermissionGranted;
		snappingScrollView.CurrentPageChanged += HandleCurrentPageChanged;
	}

	//-------------------------------------------------------------------------------

	void OnDestroy()
	{
		NoodlePermissionGranter.RequestCallback -= PermissionGranted;
		snappingScrollView.CurrentPageChanged -= HandleCurrentPageChanged;
	}

	//-------------------------------------------------------------------------------

	void Start()
	{
		distance = Vector2.Distance(leftDot.localPosition, rightDot.localPosition);

		// The group is off while the widths change and is re-enabled afterwards, so it lays the
		// pages out again with the new preferred widths.
		horizontalLayoutGroup.enabled = false;
		foreach(LayoutElement element in layoutElements)
			element.preferredWidth = distance;
		horizontalLayoutGroup.enabled = true;

		// When a microphone prompt is needed, the last page explains it and its button asks for
		// it; otherwise the text is cleared and the button only starts.
		if(PlatformChecks.MicrophonePermissionNeeded())
		{
			allowDescription.text = Localization.Get("slide4_allowText");
			allowButtonText.text = Localization.Get("slide4_allowButton");
		}
		else
		{
			allowDescription.text = string.Empty;
			allowButtonText.text = Localization.Get("slide4_start");
		}

		// Page 0 is animated here directly; later pages are animated from
		// HandleCurrentPageChanged.
		slideAnimation[0].Play("Slide1");
	}

	//-------------------------------------------------------------------------------

	void HandleCurrentPageChanged(object sender, System.EventArgs e)
	{
		// Page i plays clip "Slide" + (i+1) only when i is beyond every page already reached; e.g.
		// moving to page 2 plays Slide3 and sets prevPage to 2, and swiping back to page 1 then
		// plays nothing.
		if(snappingScrollView.CurrentPage > prevPage)
		{
			slideAnimation[snappingScrollView.CurrentPage].Play("Slide" + (snappingScrollView.CurrentPage + 1));
			prevPage = snappingScrollView.CurrentPage;
		}
	}

	//-------------------------------------------------------------------------------

	public void ContinueButtonPressed()
	{
		// From the second press on, the app settings are opened first, and the permission check
		// below still runs afterwards.
		if(continueButtonPressed)
				iOSMicrophonePermission.OpenApplicationSettings();

		continueButtonPressed = true;

		if(NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO))
			CloseIntro();
		else
			NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.RECORD_AUDIO);
	}

	//-------------------------------------------------------------------------------

	void PermissionGranted(bool permission)
	{
		// Results that arrive before the continue button was pressed, or while the intro is
		// hidden, are ignored.
		if(continueButtonPressed && gameObject.activeSelf)
			StartCoroutine(PermissionGrantedCoroutine(permission));
	}

	//-------------------------------------------------------------------------------

	IEnumerator PermissionGrantedCoroutine(bool permission)
	{
		// One second passes before the intro closes or the retry popup appears.
		yield return new WaitForSeconds(1f);

		if(permission)
			CloseIntro();
		else
			PermissionPopup.ShowPermissionWindow(true, "permissionAgainTitle", "permissionAgainText");
	}

	//-------------------------------------------------------------------------------

	void CloseIntro()
	{
		// Listeners are told before the object is switched off; the deactivation waits 0.1 s in a
		// coroutine on this object.
		if(OnIntroClosePressed != null)
			OnIntroClosePressed();

		StartCoroutine(DisableThisGO());
	}

	//-------------------------------------------------------------------------------

	IEnumerator DisableThisGO()
	{
		yield return new WaitForSeconds(0.1f);

		gameObject.SetActive(false);	
	}

	//-------------------------------------------------------------------------------

	public void OpenYS()
	{
		SingletonBehaviour<FlurryStuff>.Instance.SendToFlurry("YS_Carousel_Pressed");

		Analytics analytics = new Analytics();

		if(PlatformChecks.IsAndroid())
			analytics.SendTrackingInfo(this, "market://details?id=com.appvendor.musicapp", AnalyticsName.INTRO.ToString());
		else
			analytics.SendTrackingInfo(this, "http://www.appvendor.example", AnalyticsName.INTRO.ToString());
	}
}
