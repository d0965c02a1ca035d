// Stand-in for the NGUI plug-in's label widget: it keeps its text.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}
