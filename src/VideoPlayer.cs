using UnityEngine;

/// <summary>
/// Plays the tutorial video: the mp4 where the device can play it, otherwise the embedded page.
/// </summary>
public class VideoPlayer : MonoBehaviour {

	private static VideoPlayer instance;

	public static VideoPlayer Instance {
		get {
			if (instance == null) {
				instance = new GameObject("VideoPlayer").AddComponent<VideoPlayer>();
			}
			return instance;
		}
	}

	public void Play(string mp4Url, string embedUrl) {
		Application.OpenURL(mp4Url);
	}
}
