// Stand-in for the NGUI plug-in widget: the base of NGUI's drawn elements, keeping the values set on it.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
}
