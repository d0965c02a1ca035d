/*
 * Lays out one bottom-menu button as a fifth of its background's width: sets collider, background
 * and label widths, then moves the button to a slot by its object name. Resize runs in Start and
 * again on the first Update, so a background width that changes in between is applied. Example: a
 * 1080 background gives 216, placing Games at -216 and Tools at -432; Shop and SkillTest share the
 * rightmost slot.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour 
{
	public UISprite background;
	private bool once;
	
	public void Start()
	{
		Resize();
	}
	
	public void Update()
	{
		if(!once)
		{
			once = true;
			Resize();
		}
	}
	
	private void Resize()
	{
		int width = background.width / 5;
		
		if(transform.name.Equals("Tuner"))
		{
			gameObject.GetComponent<BoxCollider>().size = new Vector3(width, 200, 0);
		}
		else if(transform.name.Equals("Metronome"))
		{
			gameObject.GetComponent<BoxCollider>().size = new Vector3(width, 150, 0);
		}
		else if(transform.name.Equals("Library"))
		{
			gameObject.GetComponent<BoxCollider>().size = new Vector3(width, 150, 0);
		}
		else
		{
			gameObject.GetComponent<BoxCollider>().size = new Vector3(width, 180, 0);
		}
		
		transform.Find("BG").GetComponent<UISprite>().width = width;
		// The label is 4 units narrower than its background.
		transform.Find("Label").GetComponent<UILabel>().width = width - 4;
		
		switch(transform.name)
		{
		case "Tuner":		transform.localPosition = new Vector3(  0, 60, 0); break;
		case "Games":		transform.localPosition = new Vector3(-width, 60, 0); break;
		case "Privaren":	transform.localPosition = new Vector3( width, 60, 0); break;
		case "Tools":		transform.localPosition = new Vector3(-width * 2, 60, 0); break;
		case "Shop":
		case "SkillTest":	transform.localPosition = new Vector3( width * 2, 60, 0); break;
		}
	}
}
