using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader {
	/// <summary>
	/// Loads the scene additively and waits the given seconds for it to settle.
	/// </summary>
	public static IEnumerator Load(string scene, float wait) {
		SceneManager.LoadScene(scene, LoadSceneMode.Additive);
		yield return new WaitForSeconds(wait);
	}
}
