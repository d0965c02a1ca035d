/*
 * Colours the bottom-menu backgrounds to mark the active tool and slides a tools submenu in and
 * out with two animation clips. Disable greys every background, closes the submenu if open, then
 * asks the GUI chooser which tool is pressed and lights its background. Show and hide wait three
 * frame ends before changing toolsActive, so a second tap during that wait still sees the old
 * state.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour 
{
	public UISprite[] bgs;
	public Animation animationTools;
	
	public GameObject shopButton;
	public GameObject skillTestButton;
	
	private Color32 disableColor = new Color32(36, 36, 36, 255);
	private Color32 enableColor = new Color32(128, 201, 0, 255);
	
	private bool toolsActive;
	
	private void Awake()
	{
		// At launch the tuner background is lit and the skill-test button hidden.
		bgs[0].color = enableColor;
		skillTestButton.SetActive(false);
	}
	
	public void Disable()
	{
		for(int i = 0; i < bgs.Length; i++)
		{
			bgs[i].color = disableColor;
		}
		
		if(toolsActive)
		{
			StartCoroutine(HideTools());
		}
		
		Enable(SingletonBehaviour<GUIChooser>.Instance.GetPressedTool());
	}
	
	private void Enable(GUIChooser.ToolType tool)
	{
		switch(tool)
		{
		case GUIChooser.ToolType.Tuner: 	bgs[0].color = enableColor; 							break;
		case GUIChooser.ToolType.Games: 	bgs[1].color = enableColor; 							break;
		case GUIChooser.ToolType.Privaren: bgs[2].color = enableColor;							break;
		case GUIChooser.ToolType.Songs: 	bgs[7].color = enableColor;								break;
		case GUIChooser.ToolType.Shop: 		bgs[3].color = enableColor;								break;
		// Metronome and Library also light background 4, the tools group button, alongside their
		// own.
		case GUIChooser.ToolType.Metronome: bgs[4].color = enableColor; bgs[5].color = enableColor; break;
		case GUIChooser.ToolType.Library: 	bgs[4].color = enableColor; bgs[6].color = enableColor; break;
		}
	}
	
	public void OpenTools()
	{
		// Stopping first cuts any clip still playing, so the new one starts from its beginning.
		animationTools.Stop();
		
		if(!toolsActive)
		{	
			StartCoroutine(ShowTools());
		}
		else
		{
			StartCoroutine(HideTools());
		}
	}
	
	private void CloseTools()
	{
		animationTools.Stop();
		StartCoroutine(HideTools());
	}
	
	private IEnumerator ShowTools()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
				
		toolsActive = true;
		animationTools.Play("ShowTools");
	}
	
	private IEnumerator HideTools()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		toolsActive = false;
		animationTools.Play("HideTools");
	}
}
