using UnityEngine;

/// <summary>
/// A chord's button on the custom pack screen: a press toggles the chord in the pack being built,
/// or shows the unlock popup when its pack is not bought.
/// </summary>
public class ChordButton : MonoBehaviour
{
	public CustomPackMenu menu;
	public int pack;
	public int chord;
	public GameObject selected;

	private bool active;

	public void Pressed()
	{
		if (!menu.CheckPacks(pack))
		{
			menu.ShowUnlock();
			return;
		}
		active = !active;
		selected.SetActive(active);
		menu.ChordPressed(active, chord, pack);
	}
}
