/*
 * Spawns a ripple prefab under this button at the touch point on each press, and removes it after
 * Constants.BUTTON_WAIT_TIME seconds. Only one ripple exists per component: the newGO field holds
 * it, and Pressed, the DestroyIt coroutine and OnDisable all destroy that same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(RectMask2D))]
public class AndroidMaterialDesineEffect : MonoBehaviour
{
	GameObject newGO;
	public float defaultScale = 3f;
	public enum EffectType{
		LightGrey = 0,
		DarkGrey = 1,
		Green_YS = 2,
	};

	public EffectType effectType = EffectType.Green_YS;

	public void Pressed() {

		// No ripple is created when Constants.BUTTON_WAIT_TIME is below 0.05.
		if (Constants.BUTTON_WAIT_TIME < 0.05f) {
			return;
		}

		if (newGO != null) {
			Destroy (newGO);
		}

		// LightGrey has no branch of its own and loads the same prefab as Green_YS.
		if (effectType == EffectType.Green_YS) {
			newGO = Instantiate (Resources.Load ("PrefabsUGUI/MaterialDesingEffect1")) as GameObject;
		} else if (effectType == EffectType.DarkGrey) {
			newGO = Instantiate (Resources.Load ("PrefabsUGUI/MaterialDesingEffect2")) as GameObject;
		} else {
			newGO = Instantiate (Resources.Load ("PrefabsUGUI/MaterialDesingEffect1")) as GameObject;
		}


		newGO.transform.SetParent (gameObject.transform);

		RectTransform rectTransform = newGO.transform as RectTransform;

		rectTransform.localScale = new Vector3 (defaultScale, defaultScale, defaultScale);
		rectTransform.anchoredPosition = Vector2.zero;
		rectTransform.anchoredPosition3D = Vector3.zero;
		rectTransform.offsetMax = Vector2.zero;
		rectTransform.offsetMin = Vector2.zero;
		// Places the ripple at the current touch point reported by MouseAndTouchPosition.
		newGO.transform.position = MouseAndTouchPosition.result.screenPosition;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.anchorMin = Vector2.zero;

		// StartCoroutine cannot run on an inactive object, so when the button is hidden the ripple
		// is removed at once rather than after the delay.
		if (gameObject.activeInHierarchy) {

			StartCoroutine (DestroyIt ());

		} else {

			Destroy (newGO);

		}

	}

	IEnumerator DestroyIt() {

		yield return new WaitForSeconds (Constants.BUTTON_WAIT_TIME);

		if (newGO != null) {
			Destroy (newGO);
		}

	}

	private void OnDisable () {

		if (newGO != null) {
			Destroy (newGO);
		}

	}
}
