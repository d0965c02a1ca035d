using UnityEngine;

public class SetsCustomWindow : MonoBehaviour {

	public delegate void SetsCustomWindow_Callback();

	public static event SetsCustomWindow_Callback OnCloseSettings;
}
