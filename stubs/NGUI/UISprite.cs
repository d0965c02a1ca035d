// Stand-in for the NGUI plug-in widget UISprite: a sprite widget keeping its pixel width.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public int width;
}
