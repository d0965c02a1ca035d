using UnityEngine;

public static class ScrollSnap {
	private const float SnapSpeed = 10f;

	/// <summary>
	/// One snapping step from cur towards target.
	/// </summary>
	public static float Step(float cur, float target) {
		return Mathf.Lerp(cur, target, Mathf.Clamp01(SnapSpeed * Time.deltaTime));
	}
}
