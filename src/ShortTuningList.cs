using UnityEngine;

public class ShortTuningList : MonoBehaviour {

	public delegate void ShortTuningList_Callback();
	public delegate void ShortTuningList_Callback<T>(T parameter);

	public static event ShortTuningList_Callback<GlobalState.MainScreens> OnToShop;
	public static event ShortTuningList_Callback OnToInstrument;
	public static event ShortTuningList_Callback OnToCustomInstrument;
}
