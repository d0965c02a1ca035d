using UnityEngine;

/// <summary>
/// The last three tunings chosen ("T0".."T2"), with the ways on to all instruments, the custom
/// guitar tuning and the shop.
/// </summary>
public class ShortTuningList : MonoBehaviour {

	public delegate void ShortTuningList_Callback();
	public delegate void ShortTuningList_Callback<T>(T parameter);

	public static event ShortTuningList_Callback<GlobalState.MainScreens> OnToShop;
	public static event ShortTuningList_Callback OnToInstrument;
	public static event ShortTuningList_Callback OnToCustomInstrument;

	public TuningListItem[] items;

	void OnEnable() {
		for (int i = 0; i < items.Length; i++) {
			string name = GuitarTunaSettings.GetString("T" + i, (i == 0) ? TuningsAndInstruments.DefaultGuitarTuning : string.Empty);
			items[i].gameObject.SetActive(name.Length > 0);
			items[i].Set(name);
		}
	}

	public void ToInstrumentPressed() {
		if (OnToInstrument != null) OnToInstrument();
	}

	public void ToCustomPressed() {
		if (OnToCustomInstrument != null) OnToCustomInstrument();
	}

	public void ToShopPressed() {
		if (OnToShop != null) OnToShop(GlobalState.MainScreens.Shop);
	}
}
