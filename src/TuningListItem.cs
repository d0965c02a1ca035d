using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tuning in the settings lists. Pressing it makes the tuning current and closes the settings;
/// an item marked toShop, whose tuning's pack is not bought, opens the shop instead.
/// </summary>
public class TuningListItem : MonoBehaviour {

	public delegate void TuningListItem_Callback();
	public delegate void TuningListItem_Callback<T>(T parameter);

	public static event TuningListItem_Callback<GlobalState.MainScreens> OnShopOpen;
	public static event TuningListItem_Callback OnCloseSettings;

	public string tuningName;
	public Text text;
	public bool toShop;
	public Text[] customNotes = new Text[0];

	void OnEnable() {
		Set(tuningName);
	}

	public void Set(string tuning) {
		tuningName = tuning;
		toShop = TuningsAndInstruments.Instance.Locked(tuningName);
		if (text != null && tuningName.Length > 4) text.text = Localization.Get(tuningName.Substring(4));
		ShowCustomNotes();
	}

	public void Pressed() {
		if (toShop) {
			if (OnShopOpen != null) OnShopOpen(GlobalState.MainScreens.Shop);
			return;
		}
		TuningsAndInstruments.Instance.ChooseTuning(tuningName);
		if (OnCloseSettings != null) OnCloseSettings();
	}

	public void CustomNoteUp(int stringId) {
		TuningsAndInstruments.Instance.ChangeCustomNote(stringId, 1);
		ShowCustomNotes();
	}

	public void CustomNoteDown(int stringId) {
		TuningsAndInstruments.Instance.ChangeCustomNote(stringId, -1);
		ShowCustomNotes();
	}

	void ShowCustomNotes() {
		for (int i = 0; i < customNotes.Length; i++) {
			customNotes[i].text = TuningsAndInstruments.Instance.NoteName(tuningName, i);
		}
	}
}
