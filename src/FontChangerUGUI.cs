/*
 * Replaces the Text font with FontManager's match for its name, and removes this component only
 * after a successful swap.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontChangerUGUI : MonoBehaviour
{
	void Start () {

		Text text = transform.GetComponent <Text>();

		if (text == null) {
			return;
		}

		Font font = SingletonBehaviour <FontManager>.Instance.Get(text.font.name);

		if (font == null) {
			return;
		}

		text.font = font;

		Destroy (this);
	}
}
