using UnityEngine;

public class TuningListItem : MonoBehaviour {

	public delegate void TuningListItem_Callback();
	public delegate void TuningListItem_Callback<T>(T parameter);

	public static event TuningListItem_Callback<GlobalState.MainScreens> OnShopOpen;
	public static event TuningListItem_Callback OnCloseSettings;
}
