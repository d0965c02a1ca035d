using UnityEngine;

/// <summary>
/// A string of the tuner's headstock; it shows its tuned mark once the string has been tuned.
/// </summary>
public class StringButton : MonoBehaviour
{
	public GameObject tunedMark;

	public void Enable()
	{
		tunedMark.SetActive(true);
	}
}
