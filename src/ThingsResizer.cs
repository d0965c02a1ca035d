using System.Collections;
using UnityEngine;

/// <summary>
/// Pulses an object's scale up and back to its default size.
/// </summary>
public class ThingsResizer : MonoBehaviour
{
	public float animateScale = 1.3f;
	public float duration = 0.3f;

	Vector3 defaultScale;
	bool defaultStored;

	public void Animate()
	{
		Default();
		StartCoroutine(Pulse());
	}

	public void Default()
	{
		if (!defaultStored)
		{
			defaultStored = true;
			defaultScale = transform.localScale;
		}
		StopAllCoroutines();
		transform.localScale = defaultScale;
	}

	IEnumerator Pulse()
	{
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			// Grows during the first half of the pulse and shrinks back during the second.
			float grow = Mathf.Sin(Mathf.PI * Mathf.Clamp01(time / duration));
			transform.localScale = defaultScale * (1f + (animateScale - 1f) * grow);
			yield return null;
		}
		transform.localScale = defaultScale;
	}
}
