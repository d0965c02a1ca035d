/*
 * Lays out a vertical list of settings rows two frames after Start. The row height comes from the
 * parent's top offset, and each row's text, icon, slider and Ok children are placed at horizontal
 * positions read from four template RectTransforms. items[0] is hidden, and rows from index 1
 * onward are stacked. When firstScreen is set, both canvas groups stay transparent from Awake
 * until the layout ends, and the measured height is kept in the static size for instances whose
 * firstScreen is false.
 */
using UnityEngine;
using System.Collections;

public class SettingsScaler : MonoBehaviour 
{
	public RectTransform leftIcon;
	public RectTransform rightIcon;
	public RectTransform leftText;
	public RectTransform rightObject;
	
	public CanvasGroup androidCanvasGroup;
	public CanvasGroup iOSCanvasGroup;

	public RectTransform[] items;

	public bool firstScreen = true;

	/// <summary>
	/// Shared by all instances; it stays 170 until a firstScreen instance measures its parent.
	/// </summary>
	static float size = 170f;

	void Awake()
	{
		if (firstScreen)
						{
									androidCanvasGroup.alpha = 0f;
									iOSCanvasGroup.alpha = 0f;
						}
	}
	void Start()
	{
		StartCoroutine(Move());
	}
	IEnumerator Move()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		items [0].gameObject.SetActive (false);

		float itemHeight = ((RectTransform)transform.parent).offsetMax.y;

		if (firstScreen)
						size = itemHeight;

		// The height is negated, so a size of 170 gives a sizeDelta.y of -170.
		Vector2 itemSize = new Vector2 (items [0].sizeDelta.x, size * -1);

		// The icon is square, with a side equal to the horizontal gap between the two icon
		// anchors: left x 40 and right x 120 give 80 by 80.
		Vector2 iconSize = new Vector2 (rightIcon.anchoredPosition.x - leftIcon.anchoredPosition.x, rightIcon.anchoredPosition.x - leftIcon.anchoredPosition.x);
		Vector3 textPosition = new Vector3 (leftText.anchoredPosition3D.x, 0f, 0f);
		Vector3 iconPosition = new Vector3 (leftIcon.anchoredPosition3D.x, 0f, 0f);
		Vector3 objectPosition = new Vector3 (rightObject.anchoredPosition3D.x, 0f, 0f);

		for (int i=1; i<items.Length; i++)
						{
							RectTransform item = items[i];

							// Row i sits at y = size*(i-1): with size 170, rows 1, 2 and 3 get 0,
							// 170 and 340.
							item.anchoredPosition3D = new Vector3(0f, size * (i-1), 0f);
							item.sizeDelta = itemSize;

							Transform trans = item.Find("Root/OnlyText");
							RectTransform rt;

							if (trans != null)
										{
											rt = (RectTransform)trans;
											rt.anchoredPosition3D = iconPosition;
											// Text height is 0.89 of the icon side, so an 80 side
											// gives 71.2.
											rt.sizeDelta = new Vector2(rt.sizeDelta.x, iconSize.y * 0.89f);
										}

							trans = item.Find("Root/Text");
							
							if (trans != null)
									{
										rt = (RectTransform)trans;
										rt.anchoredPosition3D = textPosition;
										rt.sizeDelta = new Vector2(rt.sizeDelta.x, iconSize.y * 0.89f);
									}

							trans =item.Find("Root/Icon");
							
							if (trans != null)
									{
										rt = (RectTransform)trans;
										rt.anchoredPosition3D = iconPosition;
										rt.sizeDelta = iconSize;
									}

							trans = item.Find("Root/Slider");

							if (trans != null)
									{
										rt = (RectTransform)trans;

										// An 80-unit icon leaves the slider at scale 1, and a
										// 120-unit icon scales it by 1.5.
										float scale = iconSize.y / 80f;
										rt.localScale = new Vector3(scale, scale, scale);
										rt.anchoredPosition3D = objectPosition;

										trans = trans.Find("iOS");

										if (trans != null)
												trans.gameObject.SetActive(false);

								    }

							trans =item.Find("Root/Ok");
							
							if (trans != null)
									{
										rt = (RectTransform)trans;
										rt.anchoredPosition3D = objectPosition;
										rt.sizeDelta = iconSize;
									}
						}

		// Only now does a firstScreen instance reveal both canvas groups, after every row has been
		// placed.
		if (firstScreen)
						{
							androidCanvasGroup.alpha = 1f;
							iOSCanvasGroup.alpha = 1f;
						}
	}
}
