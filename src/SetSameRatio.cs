/*
 * Sizes this RectTransform once, at Start, to the element's preferred width by that width times
 * ratio; e.g. a width of 96 and a ratio of 0.5 give 96 by 48.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSameRatio : MonoBehaviour 
{
	public float ratio;

	public LayoutElement element;

	//-------------------------------------------------------------------------------

	void Start()
	{
		(transform as RectTransform).sizeDelta = new Vector2(element.preferredWidth, element.preferredWidth * ratio);
	}

}
