using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the UIWidget of a menu in on open and out on close; a closed menu is deactivated.
/// </summary>
public class MenuAnimation : MonoBehaviour
{
	public enum Menu
	{
		Settings
	}

	private const float duration = 0.25f;

	public IEnumerator OpenCoroutine(Menu menu)
	{
		UIWidget widget = GetComponent<UIWidget>();
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			widget.alpha = time / duration;
			yield return null;
		}
		widget.alpha = 1;
	}

	public IEnumerator CloseCoroutine(Menu menu)
	{
		UIWidget widget = GetComponent<UIWidget>();
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			widget.alpha = 1 - time / duration;
			yield return null;
		}
		widget.alpha = 0;
		gameObject.SetActive(false);
	}
}
