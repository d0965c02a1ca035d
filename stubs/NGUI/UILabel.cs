// Stand-in for the NGUI plug-in's label widget: it keeps its text and pixel width.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
	public int width;
}
