/*
 * Runs an answer diagram in which the player builds the chord on touch colliders, strums it and is
 * scored against the target. Present stores rightChord and clears the board; ChangeDiagram shapes
 * the colliders and sets isActive. After that, while input is held, FixedUpdate raycasts touches
 * or the mouse into stringsSwiped. On release, one touched string places, moves or removes that
 * string's dot in dotsPressed. Two or more touched strings count as a strum: the strummed range
 * goes into tapChord, and CheckTapAnswer compares it with rightChord and reports the result to
 * Diagrams.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Diagram3rd : MonoBehaviour, Diagrams.Diagram
{
	public Diagrams diagrams;

	public bool isActive;
	
	public GameObject fretGO;
	
	public UILabel fretNumber;
	
	public UILabel[] topLabels;
	
	public UISprite[] strings;
	
	public GameObject[] dotsGO;
	
	public GameObject topBarFull;
	public GameObject topBarEmpty;
	
	public UILabel chordName;


	/// <summary>
	/// Touch targets indexed [string, fret], both 0-based, found under
	/// Root/Notes/&lt;string&gt;/&lt;fret&gt; with 1-based names.
	/// </summary>
	private BoxCollider[,] colliders = new BoxCollider[6, 4];
	
	/// <summary>
	/// Set by any hit during a press; the first frame with no input then handles the release once.
	/// </summary>
	private bool clicked;
	
	private int howManyStrings;
	
	/// <summary>
	/// For each string, the fret (1 to 4) last touched during the current press, or 0 when
	/// untouched.
	/// </summary>
	private int[] stringsSwiped = new int[6];
	
	/// <summary>
	/// For each string, the fret of the placed dot, or 0 when there is none (open).
	/// </summary>
	private int[] dotsPressed = new int[6];
	
	private Camera mainCamera;
	
	/// <summary>
	/// Kept across frames, so the release step reads the last hit of the press.
	/// </summary>
	private RaycastHit hit;
	
	private int fretStarting;
	
	private Diagrams.Chords rightChord;
	
	/// <summary>
	/// Holds the player's answer; TapNote fills its strings array.
	/// </summary>
	private Diagrams.Chords tapChord;
	
	void Awake()
	{
		tapChord = new Diagrams.Chords(0, ChordLibrary.ChordType.None,
			string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, ChordLibrary.ChordType.None);
		isActive = false;
		mainCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent
			<Camera>();
		
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				colliders[i, j] = transform.Find("Root/Notes/" + (i + 1) +
					"/" + (j + 1)).GetComponent<BoxCollider>();
			}
		}
	}

	void OnEnable()
	{
		Hand();
	}
	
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

			vec = strings[length - 1 - i].transform.localPosition;
			strings[length - 1 - i].transform.localPosition =
				 strings[i].transform.localPosition;
			strings[i].transform.localPosition = vec;

			vec = dotsGO[length - 1 - i].transform.localPosition;
			dotsGO[length - 1 - i].transform.localPosition =
				new Vector3(dotsGO[i].transform.localPosition.x,
				dotsGO[length - 1 - i].transform.localPosition.y,
				dotsGO[length - 1 - i].transform.localPosition.z);
			dotsGO[i].transform.localPosition =
				new Vector3(vec.x, dotsGO[i].transform.localPosition.y,
				dotsGO[i].transform.localPosition.z);

			// The note columns move too, so the touch targets stay under their mirrored strings.
			vec = colliders[length - 1 - i, 0].transform.parent.localPosition;
			colliders[length - 1 - i, 0].transform.parent.localPosition =
				colliders[i, 0].transform.parent.localPosition;
			colliders[i, 0].transform.parent.localPosition = vec;
		}
	}
	
	public void Present(Diagrams.Chords chord, int index = 0)
	{
		rightChord = chord;
		chordName.text = string.Empty;
		// Only clears the board; ChangeDiagram sets isActive to accept input again.
		Clear();
		
		animation.Play("FlipDiagram");
	}
	
	public void Reset()
	{
		chordName.text = string.Empty;
		Clear();
		
		isActive = false;
	}
	
	/// <summary>
	/// Compares 0.25 s after the strum. On a wrong answer the rest runs on a timeline: dots burst,
	/// WrongAnswer after 0.2 s, the right chord drawn 0.3 s later, played after another 0.3 s, and
	/// ChangeChord 0.6 s after that, about 1.65 s from the strum.
	/// </summary>
	private IEnumerator CheckTapAnswer()
	{
		yield return new WaitForSeconds(0.25f);
		bool isWrong = false;
		// Every string that differs is marked red, not only the first.
		for (int i = 0; i < rightChord.strings.Length; i++)
		{
			if (rightChord.strings[i] != tapChord.strings[i])
			{
				isWrong = true;
				WrongDot(i);
			}
		}
		if (isWrong)
		{
			ExplodeDots();
			yield return new WaitForSeconds(0.2f);
			
			diagrams.WrongAnswer();
			yield return new WaitForSeconds(0.3f);
			ShowChord(rightChord);
			yield return new WaitForSeconds(0.3f);
			
			diagrams.PlayChord(rightChord, 0);
			yield return new WaitForSeconds(0.6f);
			
			diagrams.ChangeChord();
		}
		else
		{
			ExplodeDots();
			diagrams.PlayChord(rightChord, 0);
			diagrams.CorrectAnswer();
		}
	}
	
	private void CheckResult()
	{
		StartCoroutine(CheckTapAnswer());
	}
	
	/// <summary>
	/// Writes into the answer buffer; -1 records a muted string.
	/// </summary>
	private void TapNote(int stringNumber, int fretNumber)
	{
		if (tapChord.strings != null)
		{
			tapChord.strings[stringNumber] = fretNumber;
		}
	}
	
	/// <summary>
	/// Hides all dots, shows every string as open and discards any partial input.
	/// </summary>
	private void Clear()
	{
		howManyStrings = 0;
		for (int i = 0; i < 6; i++)
		{
			dotsGO[i].SetActive(false);
			
			ColorizeString(0, i);
			
			stringsSwiped[i] = 0;
			dotsPressed[i] = 0;
		}
	}
	
	/// <summary>
	/// isNew picks the case. 0 shows a dot at pos. 1 means the string already has a dot elsewhere,
	/// so the old one fades out and the new one appears 0.25 s later. 2 means the existing dot was
	/// tapped, so the call becomes a hide. Hiding grows the dot from 1 to 3 while fading from 255
	/// to 0, then deactivates it; showing runs the reverse.
	/// </summary>
	private IEnumerator DisplayDot(bool state, int strNum, Vector3 pos, int isNew = 0)
	{
		GameObject dot = dotsGO[strNum];
		if (isNew == 1 && state)
		{
			StartCoroutine(DisplayDot(false, strNum, Vector3.zero, isNew));
			yield return new WaitForSeconds(0.25f);
		}
		else if (isNew == 2 && state)
		{
			state = false;
		}
		ThingsResizer resizer = dot.GetComponent<ThingsResizer>();
		ThingsTransChanger transChanger = dot.GetComponent<ThingsTransChanger>();
		if (!state)
		{
			resizer.defaultValue = 1;
			resizer.endValue = 3;
			resizer.hideAfterAnimation = true;
			transChanger.defaultTrans = 255;
			transChanger.endTrans = 0;
			// When a dot moves, the label is left alone because the show step clears it right
			// after.
			if (isNew != 1)
			{
				topLabels[strNum].text = "O";
			}
		}
		else
		{
			dot.SetActive(true);
			dot.transform.position = pos;
			resizer.defaultValue = 3;
			resizer.endValue = 1;
			resizer.hideAfterAnimation = false;
			transChanger.defaultTrans = 0;
			transChanger.endTrans = 255;
			dot.GetComponent<UISprite>().color = Color.white;
			topLabels[strNum].text = string.Empty;
		}
		resizer.Animate();
		transChanger.Animate();
	}
	
	private void ExplodeDots()
	{
		for (int i = 0; i < 6; i++)
		{
			// Every dot fades out with isNew 0, which also sets each top label back to O.
			StartCoroutine(DisplayDot(false, i, Vector3.zero, 0));
		}
	}
	
	/// <summary>
	/// State 0 is open (O, white), 1 and 2 played (green, label kept), 3 muted (X, white) and 4
	/// wrong (X, red); other values change nothing.
	/// </summary>
	private void ColorizeString(int state, int strNumber)
	{
		switch (state)
		{
			case 0:
				topLabels[strNumber].text = "O";
				strings[strNumber].color = Color.white;
				break;
			case 1:
			case 2:
				strings[strNumber].color = Color.green;
				break;
			case 3:
				topLabels[strNumber].text = "X";
				strings[strNumber].color = Color.white;
				break;
			case 4:
				topLabels[strNumber].text = "X";
				strings[strNumber].color = Color.red;
				break;
		}
	}
	
	private void FixedUpdate()
	{
		// Input is read only in game type 3, while this diagram accepts answers and the game is
		// not paused.
		if (Games.gameType == 3 && isActive && !Games.activePause)
		{
			if (Input.touchCount > 0)
			{
				if (mainCamera != null)
				{
					// Every touch is checked, so several fingers can mark several strings in the
					// same frame.
					for (int i = 0; i < Input.touchCount; i++)
					{
						Ray ray = mainCamera.ScreenPointToRay(Input.GetTouch(i).position);
						if (Physics.Raycast(ray, out hit))
						{
							CheckHit(hit.collider.transform.parent.name,
								hit.collider.transform.name, hit.point);
						}
					}
				}
			}
			else if (Input.GetMouseButton(0))
			{
				if (mainCamera != null)
				{
					Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
					if (Physics.Raycast(ray, out hit))
					{
						CheckHit(hit.collider.transform.parent.name,
							hit.collider.transform.name, hit.point);
					}
				}
			}
			else
			{
				// With no touch and no button this frame, earlier hits mean the press has ended,
				// and it is handled here once.
				if (clicked)
				{
					clicked = false;
					
					// The number of strings hit decides between placing a dot (one) and strumming
					// (two or more).
					for (int i = 5; i >= 0; i--)
					{
						if (stringsSwiped[i] != 0)
						{
							howManyStrings++;
						}
					}
					if (howManyStrings == 1)
					{
						howManyStrings = 0;
						string parentName = string.Empty;
						if (hit.collider != null &&
							hit.collider.transform.parent != null)
						{
							parentName = hit.collider.transform.parent.name;
							int strNum = 0;
							int.TryParse(parentName, out strNum);
							bool isDotActive = false;
							
							// Only parents named 1 to 6 are strings; any other hit leaves the
							// answer unchanged.
							if (strNum >= 1 && strNum <= 6)
							{
								isDotActive = dotsGO[strNum - 1].activeSelf;
								
								int isNew = 0;
								
								if (isDotActive)
								{
									// Tapping the collider where the dot already sits removes it
									// (isNew 2); tapping another fret on the same string moves it
									// (isNew 1).
									if (dotsGO[strNum - 1].transform.position == 
										hit.collider.transform.position)
									{
										isNew = 2;
									}
									else
									{
										isNew = 1;
									}
								}
								else
								{
									isNew = 0;
								}
								
								if (isNew != 2)
								{
									dotsPressed[strNum - 1] = stringsSwiped[strNum - 1];
								}
								else
								{
									dotsPressed[strNum - 1] = 0;
								}
								
								StartCoroutine(DisplayDot(true, strNum - 1,
									hit.collider.transform.position, isNew));
								int fretNum = 0;
								int.TryParse(hit.collider.name, out fretNum);
								// A moved dot's note waits the same 0.25 s that DisplayDot waits
								// before showing the dot; removing a dot plays nothing.
								if (isNew == 0)
								{
									StartCoroutine(PlayNote(strNum - 1, fretNum, fretStarting, 0f));
								}
								else if (isNew == 1)
								{
									StartCoroutine(PlayNote(strNum - 1, fretNum, fretStarting, 0.25f));
								}
							}
						}
					}
					else if (howManyStrings >= 2)
					{
						// Input stays off until the next ChangeDiagram, so one strum gives one
						// answer.
						isActive = false;
						
						// min and max become the lowest and highest swiped string indices; with
						// two or more strings swiped, max is always set.
						int min = -1;
						int max = -1;
						for (int i = 0; i < 6; i++)
						{
							if (stringsSwiped[i] != 0)
							{
								if (min == -1)
								{
									min = i;
								}
								else
								{
									max = i;
								}
							}
						}
						
						// On levels 2, 6 and 7, a three-string strum that caught one muted edge
						// string is narrowed to the two playable ones. sum adds 1 for min, 10 for
						// min+1 and 100 for max when that string was swiped and is not muted in
						// rightChord. E.g. swiping 3, 4 and 5 with string 5 muted gives 11, so max
						// becomes 4 and string 5 is scored as not played.
						if (Games.levelNumber == 2 || Games.levelNumber == 6 ||
							Games.levelNumber == 7)
						{
							if (howManyStrings == 3)
							{
								int sum = 0;
								if (rightChord.strings[min] != -1 &&
									stringsSwiped[min] != 0)
								{
									sum = 1;
								}
								if (rightChord.strings[min + 1] != -1 &&
									stringsSwiped[min + 1] != 0)
								{
									sum += 10;
								}
								if (rightChord.strings[max] != -1 &&
									stringsSwiped[max] != 0)
								{
									sum += 100;
								}
								if (sum == 11)
								{
									max = min + 1;
								}
								else if (sum == 110)
								{
									min = max - 1;
								}
							}
						}
						
						for (int i = 0; i < 6; i++)
						{
							// Every string between min and max counts as strummed, even if the
							// swipe skipped it; a string with no dot is sent as 0, open.
							if (i >= min && i <= max)
							{
								TapNote(i, dotsPressed[i]);
								StartCoroutine(ShakeString(i));
								stringsSwiped[i] = 0;
								if (rightChord.strings[i] == dotsPressed[i])
								{
									ColorizeString(1, i);
								}
								else
								{
									ColorizeString(4, i);
									WrongDot(i);
								}
							}
							else
							{
								// Strings outside the range are recorded as muted.
								ColorizeString(3, i);
								TapNote(i, -1);
							}
							dotsPressed[i] = 0;
						}
						howManyStrings = 0;
						CheckResult();
					}
					
					// Input is cleared in every case, including a press whose hits parsed to no
					// fret.
					howManyStrings = 0;
					for (int i = 0; i < 6; i++)
					{
						stringsSwiped[i] = 0;
					}
				}
			}
		}
	}
	
	private void CheckHit(string parent, string name, Vector3 point)
	{
		// Collider parents named 1 to 6 map to string indices 0 to 5; other hits are ignored.
		switch (parent)
		{
			case "1":
				Click(0, name, point);
				break;
			case "2":
				Click(1, name, point);
				break;
			case "3":
				Click(2, name, point);
				break;
			case "4":
				Click(3, name, point);
				break;
			case "5":
				Click(4, name, point);
				break;
			case "6":
				Click(5, name, point);
				break;
		}
	}
	
	private void Click(int str, string name, Vector3 point)
	{
		clicked = true;
		int fret = 0;
		// A collider name that is not a number gives fret 0, which the release step treats as
		// untouched.
		int.TryParse(name, out fret);
		stringsSwiped[str] = fret;
	}
	
	private IEnumerator PlayNote(int str, int fre, int startingFret, float delay)
	{
		yield return new WaitForSeconds(delay);
		diagrams.PlayNote(str, fre, startingFret);
	}
	
	private void WrongDot(int index)
	{
		UISprite dot = dotsGO[index].GetComponent<UISprite>();
		if (dot != null)
		{
			dot.color = Color.red;
			strings[index].color = Color.red;
		}
	}
	
	/// <summary>
	/// Draws the correct chord after a wrong answer. The dots start at size and alpha 0 and grow in
	/// through DisplayDot on colliders[i, v - 1], so fretted values must be 1 to 4 here.
	/// </summary>
	private void ShowChord(Diagrams.Chords chord)
	{
		for (int i = 0; i < 6; i++)
		{
			if (dotsGO.Length != 0)
			{
				ThingsResizer tempResizer =
					 dotsGO[i].GetComponent<ThingsResizer>();
				ThingsTransChanger tempTransChanger =
					 dotsGO[i].GetComponent<ThingsTransChanger>();
				tempResizer.defaultValue = 0;
				tempTransChanger.defaultTrans = 0;
				tempResizer.Default();
				tempTransChanger.Default();
			}
			int tempValue = chord.strings[i];
			if (tempValue == -1)
			{
				topLabels[i].text = "X";
				strings[i].color = new Color32(255, 0, 0, 75);
				dotsGO[i].SetActive(false);
			}
			else if (tempValue == 0)
			{
				topLabels[i].text = "O";
				strings[i].color = Color.white;
				dotsGO[i].SetActive(false);
			}
			else
			{
				topLabels[i].text = string.Empty;
				strings[i].color = Color.white;
				
				StartCoroutine(DisplayDot(true, i,
					colliders[i, tempValue - 1].transform.position, 0));
			}
		}
	}
	
	public void ChangeDiagram()
	{
		Clear();
		chordName.text = rightChord.name;
		// This value also goes to Diagrams.PlayNote alongside each tapped collider fret.
		fretStarting = rightChord.fret;
		if (fretStarting == 0)
		{
			fretGO.SetActive(false);
			topBarFull.SetActive(true);
			topBarEmpty.SetActive(false);
		}
		else
		{
			fretGO.SetActive(true);
			fretNumber.text = string.Empty + fretStarting;
			topBarFull.SetActive(false);
			topBarEmpty.SetActive(true);
		}
		// Strings that are not muted get full colliders. A muted string next to a playable one
		// gets a narrowed collider, with direction true when the lower neighbour is playable and
		// false when only the higher one is. A muted string between muted neighbours, or at an end
		// beside a muted one, stays full.
		for (int i = 0; i < 6; i++)
		{
			if (rightChord.strings[i] == -1)
			{
				if (i - 1 >= 0)
				{
					if (rightChord.strings[i - 1] == -1)
					{
						if (i + 1 <= 5)
						{
							if (rightChord.strings[i + 1] == -1)
							{
								FullCollider(i);
							}
							else
							{
								HalfCollider(i, false);
							}
						}
						else
						{
							FullCollider(i);
						}
					}
					else
					{
						HalfCollider(i, true);
					}
				}
				else if (rightChord.strings[i + 1] == -1)
				{
					FullCollider(i);
				}
				else
				{
					HalfCollider(i, false);
				}
			}
			else
			{
				FullCollider(i);
			}
		}
		isActive = true;
	}
	
	/// <summary>
	/// Inner strings shrink from 96 to 76 wide and shift by 20, so the box spans -18 to 58 (false)
	/// or -58 to 18 (true) instead of -48 to 48. Edge strings use a 476-wide box centred at ±220,
	/// with the same sign that FullCollider uses for that edge and hand.
	/// </summary>
	private void HalfCollider(int index, bool direction)
	{
		if (index != 0 && index != 5)
		{
			Vector3 tempVector = new Vector3(76, 200, 1);
			colliders[index, 0].size = tempVector;
			colliders[index, 1].size = tempVector;
			colliders[index, 2].size = tempVector;
			colliders[index, 3].size = tempVector;
			if (direction)
			{
				tempVector = new Vector3(-20, 0, 0);
			}
			else
			{
				tempVector = new Vector3(20, 0, 0);
			}
			colliders[index, 0].center = tempVector;
			colliders[index, 1].center = tempVector;
			colliders[index, 2].center = tempVector;
			colliders[index, 3].center = tempVector;
		}
		else
		{
			Vector3 tempVector = new Vector3(476, 200, 1);
			colliders[index, 0].size = tempVector;
			colliders[index, 1].size = tempVector;
			colliders[index, 2].size = tempVector;
			colliders[index, 3].size = tempVector;
			if (index == 0)
			{
				if (TunerGUI.rightHand)
				{
					tempVector = new Vector3(220, 0, 0);
				}
				else
				{
					tempVector = new Vector3(-220, 0, 0);
				}
			}
			else
			{
				if (TunerGUI.rightHand)
				{
					tempVector = new Vector3(-220, 0, 0);
				}
				else
				{
					tempVector = new Vector3(220, 0, 0);
				}
			}
			colliders[index, 0].center = tempVector;
			colliders[index, 1].center = tempVector;
			colliders[index, 2].center = tempVector;
			colliders[index, 3].center = tempVector;
		}
	}
	
	/// <summary>
	/// Inner strings get a 96-wide box centred on the string. Edge strings get a 496-wide box
	/// centred 200 to one side, e.g. -48 to 448, so it keeps the -48 edge of a normal box and
	/// extends 400 further. The side flips with TunerGUI.rightHand, following Hand's mirroring.
	/// </summary>
	private void FullCollider(int index)
	{
		if (index != 0 && index != 5)
		{
			Vector3 tempVector = new Vector3(96, 200, 1);
			colliders[index, 0].size = tempVector;
			colliders[index, 1].size = tempVector;
			colliders[index, 2].size = tempVector;
			colliders[index, 3].size = tempVector;
			tempVector = new Vector3(0, 0, 0);
			colliders[index, 0].center = tempVector;
			colliders[index, 1].center = tempVector;
			colliders[index, 2].center = tempVector;
			colliders[index, 3].center = tempVector;
		}
		else
		{
			Vector3 tempVector = new Vector3(496, 200, 1);
			colliders[index, 0].size = tempVector;
			colliders[index, 1].size = tempVector;
			colliders[index, 2].size = tempVector;
			colliders[index, 3].size = tempVector;
			
			if (index == 0)
			{
				if (TunerGUI.rightHand)
				{
					tempVector = new Vector3(200, 0, 0);
				}
				else
				{
					tempVector = new Vector3(-200, 0, 0);
				}
			}
			else
			{
				if (TunerGUI.rightHand)
				{
					tempVector = new Vector3(-200, 0, 0);
				}
				else
				{
					tempVector = new Vector3(200, 0, 0);
				}
			}
			colliders[index, 0].center = tempVector;
			colliders[index, 1].center = tempVector;
			colliders[index, 2].center = tempVector;
			colliders[index, 3].center = tempVector;
		}
	}
	
	/// <summary>
	/// Starts 0.1 s after the strum and shakes the string around its current x, with move 3 and a
	/// 0.05 s step, for 0.3 s.
	/// </summary>
	private IEnumerator ShakeString(int index)
	{
		yield return new WaitForSeconds(0.1f);
		ThingsShake shaker =
			 strings[index].GetComponent<ThingsShake>();
		shaker.move = 3;
		shaker.defaultPosition = strings[index].transform.localPosition.x;
		shaker.deltaTime = 0.05f;
		shaker.timeToShake = 0.3f;
		shaker.Animate();
	}
	
	public void Shake()
	{
		animation.Play("ShakeDiagram");
	}
}
