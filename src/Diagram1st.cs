/*
 * Shows a chord as a static fretboard diagram. Present stores the chord and plays the flip
 * animation; ChangeDiagram then draws presentChord by setting each string's top label, colour and
 * dot height, plus the fret marker. Each time the object is enabled, Hand mirrors the string order
 * for left- or right-handed play.
 */
using UnityEngine;

public class Diagram1st : MonoBehaviour, Diagrams.Diagram
{
	public Diagrams diagrams;
	
	public UILabel[] topLabels;
	
	public UISprite[] verticals;
	
	public GameObject[] dotsGO;

	public GameObject fret;
	
	public UILabel fretNumber;
	
	public GameObject topBarFull;
	public GameObject topBarEmpty;
	
	private Diagrams.Chords presentChord;
	
	void OnEnable()
	{
		Hand();
	}
	
	/// <summary>
	/// The x order of dots 0 and 2 shows whether the layout already matches TunerGUI.rightHand. If
	/// it does not, pairs 0-5, 1-4 and 2-3 are swapped; i runs from 0 to 2 because 6 * 0.5 is 3.
	/// Dots trade only x and keep their own height.
	/// </summary>
	private void Hand()
	{
		if (TunerGUI.rightHand)
		{
			if (dotsGO[0].transform.localPosition.x
				 > dotsGO[2].transform.localPosition.x)
			{
				return;
			}
		}
		else
		{
			if (dotsGO[0].transform.localPosition.x
				 < dotsGO[2].transform.localPosition.x)
			{
				return;
			}
		}
		
		Vector3 vec;
		int length = 6;
		for (int i = 0; i < length * 0.5f; i++)
		{
			vec = topLabels[length - 1 - i].transform.localPosition;
			topLabels[length - 1 - i].transform.localPosition =
				 topLabels[i].transform.localPosition;
			topLabels[i].transform.localPosition = vec;

			vec = verticals[length - 1 - i].transform.localPosition;
			verticals[length - 1 - i].transform.localPosition =
				 verticals[i].transform.localPosition;
			verticals[i].transform.localPosition = vec;

			vec = dotsGO[length - 1 - i].transform.localPosition;
			dotsGO[length - 1 - i].transform.localPosition =
				new Vector3(dotsGO[i].transform.localPosition.x,
				dotsGO[length - 1 - i].transform.localPosition.y,
				dotsGO[length - 1 - i].transform.localPosition.z);
			dotsGO[i].transform.localPosition =
				new Vector3(vec.x, dotsGO[i].transform.localPosition.y,
				dotsGO[i].transform.localPosition.z);
		}
	}

	/// <summary>
	/// An all-zero chord shows every string open, with no fret marker.
	/// </summary>
	public void Reset()
	{
		Present(new Diagrams.Chords(0, ChordLibrary.ChordType.None, string.Empty,
			0, 0, 0, 0, 0, 0, 0, 0, ChordLibrary.ChordType.None), 0);
	}
	
	public void ExplodeDots()
	{
		for (int i = 0; i < dotsGO.Length; i++)
		{
			dotsGO[i].GetComponent<ThingsResizer>().Animate();
			dotsGO[i].GetComponent<ThingsTransChanger>().Animate();
		}
	}

	public void Present(Diagrams.Chords chord, int index = 0)
	{
		presentChord = chord;
		// Only records the chord; the drawing is done later by ChangeDiagram.
		animation.Play("FlipDiagram");
	}
	
	public void Shake()
	{
		animation.Play("ShakeDiagram");
	}
	
	public void ChangeDiagram()
	{
		for (int i = 0; i < 6; i++)
		{
			if (dotsGO.Length != 0)
			{
				ThingsResizer tempResizer =
					 dotsGO[i].GetComponent<ThingsResizer>();
				ThingsTransChanger tempTransChanger =
					 dotsGO[i].GetComponent<ThingsTransChanger>();
				tempResizer.defaultValue = 1;
				tempTransChanger.defaultTrans = 255;
				tempResizer.Default();
				tempTransChanger.Default();
			}
			// -1 marks a muted string, 0 an open one, and any other value is the fret of the dot.
			int tempValue = presentChord.strings[i];
			if (tempValue == -1)
			{
				topLabels[i].text = "X";
				verticals[i].color = new Color32(255, 0, 0, 75);
				dotsGO[i].SetActive(false);
			}
			else if (tempValue == 0)
			{
				topLabels[i].text = "O";
				verticals[i].color = Color.white;
				dotsGO[i].SetActive(false);
			}
			else
			{
				topLabels[i].text = " ";
				verticals[i].color = Color.white;
				if (dotsGO.Length != 0)
				{
					dotsGO[i].SetActive(true);
					Vector3 tempVector = dotsGO[i].transform.localPosition;
					// Each fret step moves the dot 200 units further down from -230, e.g. value 3
					// puts it at y = -630.
					dotsGO[i].transform.localPosition =
						new Vector3(tempVector.x, (tempValue - 1) * -200 - 230,
						tempVector.z);
				}
			}
		}
		// A non-zero fret shows its number with the empty top bar; fret 0 shows the full top bar
		// instead.
		bool result = (presentChord.fret != 0);
		fret.SetActive(result);
		if (result)
		{
			 fretNumber.text = string.Empty + presentChord.fret;
		}
		topBarFull.SetActive(!result);
		topBarEmpty.SetActive(result);
	}
}
