/*
 * Hides its object when the android flag is set; with update off the component removes itself
 * after Start, otherwise it re-hides the object every frame.
 */
using UnityEngine;

public class OSBlock : MonoBehaviour 
{
	public bool update;
	
	public bool ios;
	public bool android;
	public bool wp8 = true;
	public bool blackBerry = true;
	public bool amazon = true;
	
	private void Start()
	{
		if(android)
		{
			gameObject.SetActive(false);
		}
		
		if(!update)
		{
			Destroy(this);
		}
	}
	
	private void Update()
	{
		if(update)
		{
			if(android)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
