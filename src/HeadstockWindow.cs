/*
 * Highlights one of two headstock sprites and tells the tuner which guitar is chosen: acoustic
 * passes 1 and electric 0 to OnChangeGuitar, while SetGuitar reapplies whichever one the tuner
 * already holds.
 */
using UnityEngine;

public class HeadstockWindow : MonoBehaviour 
{
	public TunerGUI tuner;
	public UISprite acousticSprite;
	public UISprite electricSprite;
	
	public void SetGuitar()
	{
		if(tuner.tuningsAndInstruments.acousticGuitar)
		{
			AcousticPressed();
		}
		else
		{
			ElectricPressed();
		}
	}
	
	
	public void AcousticPressed()
	{
		acousticSprite.color = Color.white;
  		electricSprite.color = new Color(0,0,0,0);
		tuner.OnChangeGuitar(1);
	}
	
	public void ElectricPressed()
	{
		acousticSprite.color = new Color(0,0,0,0);
  		electricSprite.color = Color.white;
		tuner.OnChangeGuitar(0);
	}
}
