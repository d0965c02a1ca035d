using UnityEngine;

/// <summary>
/// The song gameplay of the YsMainGamePlay scene. Its logic is not part of this code.
/// </summary>
public class YSMainGamePlay : MonoBehaviour {
	public bool loadingSong;
	public bool LoadingSongFailed;

	public void Init(Song song) {
	}
}
