/*
 * UGUI_AlphaAnimator repaints its Image every frame with a fixed color and the public alpha.
 * UGUI_AlphaChanger eases an Image's alpha toward endingAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUI_AlphaAnimator : MonoBehaviour 
{
	Image image;
	public float alpha = 1f;
	public Color color = new Color(0.5f, 0.788f, 0f, 0.5f); //#7EC900

	void OnEnable () 
	{
		image = GetComponent<Image>();
		image.color = new Color (color.r, color.g, color.b, alpha);
	}
	
	void Update () 
	{
		image.color = new Color (color.r, color.g, color.b, alpha);		
	}
}

public class UGUI_AlphaChanger : MonoBehaviour 
{
	public Image Image;
	public float startingAlpha = 1f;
	public float endingAlpha;
	public float speed = 2f;

	public bool animateOnEnable;
	public bool hideAfterAnimation;

	void OnEnable () 
	{
				// Without animateOnEnable the alpha starts at endingAlpha, so the first Update
				// snaps it and, with hideAfterAnimation, hides the object at once.
				if (animateOnEnable)
						Image.color = new Color (Image.color.r, Image.color.g, Image.color.b, startingAlpha);
				else
						Image.color = new Color (Image.color.r, Image.color.g, Image.color.b, endingAlpha);
	}
	
	void Update () 
	{
		// Each frame moves deltaTime*speed of the remaining gap: at speed 2 and 60 fps, about
		// 3.3%. Within 0.05 the alpha snaps to endingAlpha.
		if ( Mathf.Abs(endingAlpha - Image.color.a) > 0.05f)
				Image.color = new Color (Image.color.r, Image.color.g, Image.color.b, Mathf.Lerp(Image.color.a, endingAlpha, Time.deltaTime*speed));
		else
				{
					Image.color = new Color (Image.color.r, Image.color.g, Image.color.b, endingAlpha);

					if (hideAfterAnimation)
								gameObject.SetActive(false);
				}
	}
}
