// Stand-in for the NGUI plug-in widget UITexture: a texture widget keeping the part of its
// texture it shows.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
