/*
 * Shows this item's tick only when a MetronomeSettings key broadcast equals its order and hides it
 * for any other key. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class MetronomeKeyItem : MonoBehaviour 
{
	public int order;
	public GameObject tick;

	void Awake()
	{
		MetronomeSettings.OnMetronomeSettingsPressed += Activate;
	}

	void OnDestroy()
	{
		MetronomeSettings.OnMetronomeSettingsPressed -= Activate;
	}

	void Activate(int key)
	{
		if (key == order)
		{
			tick.SetActive(true);
		}
		else if (tick.activeSelf != false)
		{
			tick.SetActive(false);
		}
	}
}
