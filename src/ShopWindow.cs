using UnityEngine;

/// <summary>
/// The shop's purchase side, made from Prefabs/ShopChecker.
/// </summary>
public class ShopWindow : MonoBehaviour {

	public delegate void ShopWindow_Callback();

	public static event ShopWindow_Callback OnDestroyTuningList;

	public static string shopText;

	public void ShowShopWindow(int tab) {
	}

	public void RestorePressed() {
	}
}
