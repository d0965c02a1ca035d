/*
 * Lets the player build a custom chord pack, store it in one of nine PlayerPrefs slots and start a
 * game with it, and reports which chord groups purchases unlock. ChordPressed keeps the chords
 * list in step with toggled chord buttons. ShowGamesButton checks that there are enough chords and
 * picks the first free slot into saveTo; the game-type screen then leads to SaveAndStart, which
 * writes that slot and hands the list to Games. OnChangeSet instead loads a saved slot into chords
 * and saveTo, and OnDeleteSet frees a slot. Screen changes are announced through the two static
 * events.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomPackMenu : MonoBehaviour
{
	public delegate void CustomPackMenu_Callback<T>(T parameter);
	public delegate void CustomPackMenu_Callback<S, T>(S parameter1, T parameter2);
	
	/// <summary>
	/// Raised with the screen that becomes current as the game-type menu opens or closes; the null
	/// check skips raising it while nothing has subscribed.
	/// </summary>
	public static event CustomPackMenu_Callback<GlobalState.SecondaryScreens> OnPressedSecondary;
	
	/// <summary>
	/// Raised with a top bar title key and icon as the game-type menu opens or closes.
	/// </summary>
	public static event CustomPackMenu_Callback<string, GlobalState.AndroidTopBarIcon> OnChangeStatusOfTopBar;
	
	/// <summary>
	/// Count of chord buttons currently toggled on; at zero, the next ChordPressed clears chords
	/// first, so a fresh selection does not append to an older list.
	/// </summary>
	public int amountOfChoosedChords;
	
	public GameObject chooseGame;
	
	public MenuAnimation setsMenu;
	
	public MenuAnimation gamesMenu;
	
	public GameObject unlockPopup;
	
	public Diagrams diagrams;
	
	private Games games;
	
	/// <summary>
	/// Chords of the pack being built or loaded, in press order; that order becomes the index i in
	/// the saved keys.
	/// </summary>
	private List<Diagrams.Chords> chords = new List<Diagrams.Chords>();
	
	/// <summary>
	/// PlayerPrefs slot from 0 to 8 that SaveAndStart writes; -1 means no slot has been chosen.
	/// </summary>
	private int saveTo = -1;
	
	/// <summary>
	/// Everything is open with the all-chords purchase or the pro version. Otherwise each index
	/// maps to one purchase flag, e.g. index 6 returns powerChordsOpen. Index 0 is always free, and
	/// index 4 or any index outside 0 to 11 stays locked.
	/// </summary>
	public bool CheckPacks(int index)
	{
		if (SaveShop.chordsAllOpen || SaveShop.proVersion)
		{
			return(true);
		}
		
		switch (index)
		{
			case(0):
				return(true);
			case(1):
				return(SaveShop.openChordsOpen);
			case(2):
			case(6):
			case(7):
				return(SaveShop.powerChordsOpen);
			case(3):
			case(5):
				return(SaveShop.seventhChordsOpen);
			case(4):
				return(false);
			case(8):
			case(9):
				return(SaveShop.aShapeChordsOpen);
			case(10):
			case(11):
				return(SaveShop.eShapeChordsOpen);
			default:
				return(false);
		}
	}
	
	public void SetGamesScript(Games gamesS)
	{
		games = gamesS;
	}
	
	public void ToChooseGame()
	{
		Games.inPacksMenu = false;
		chooseGame.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	public void OpenStore()
	{
		GUIStarterAndLoader.Instance.OpenShopTab(1);
	}
	
	/// <summary>
	/// Writes the selected chords to slot saveTo under keys "CMG_&lt;slot&gt;_&lt;i&gt;_...", then
	/// starts the level. saveTo must already have been set by ShowGamesButton or OnChangeSet, or
	/// the keys land under slot -1.
	/// </summary>
	public void SaveAndStart()
	{
		string tempUserName = string.Empty;

		// Each chord gets its own i; the six string values and the fret are stored as separate
		// ints so OnChangeSet can rebuild the chord.
		for (int i = 0; i < chords.Count; i++)
		{
			// Names are joined with a trailing space, e.g. chords C and G give "C G ";
			// ShowGamesButton treats this non-empty value as an occupied slot.
			tempUserName += chords[i].name + " ";
			
			PlayerPrefs.SetString("CMG_" + saveTo + "_" + i + "_Name", string.Empty +
				 chords[i].name);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_1", chords[i].strings[0]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_2", chords[i].strings[1]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_3", chords[i].strings[2]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_4", chords[i].strings[3]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_5", chords[i].strings[4]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_N_6", chords[i].strings[5]);
			PlayerPrefs.SetInt("CMG_" + saveTo + "_" + i + "_Fret", chords[i].fret);
		}
		
		PlayerPrefs.SetString("CMG_" + saveTo + "_UserName", tempUserName);
		// Writes the keys to storage before the level starts.
		PlayerPrefs.Save();
		
		Games.packNumber = 100;
		games.StartLevel(chords);
	}
	
	public void ShowSetsButton()
	{
		ShowSetsMenu(true);
	}
	
	public void CloseSetsButton()
	{
		ShowSetsMenu(false);
	}
	
	private void ShowSetsMenu(bool show)
	{
		if (show)
		{
			setsMenu.gameObject.SetActive(true);
		}
		if (setsMenu != null)
		{
			if (show)
			{
				StartCoroutine(setsMenu.OpenCoroutine(MenuAnimation.Menu.Settings));
			}
			else
			{
				StartCoroutine(setsMenu.CloseCoroutine(MenuAnimation.Menu.Settings));
			}
		}
	}
	
	public void ShowGamesButton()
	{
		// A pack needs at least four chords.
		if (chords.Count < 4)
		{
			WarningPopup.ShowWarningWindow(true, "TooLessChordsTitle",
				 "TooLessChordsText");
			return;
		}
		
		string tempString = string.Empty;
		saveTo = -1;
		// Takes the first of slots 0 to 8 whose UserName is empty, e.g. saveTo becomes 2 when
		// slots 0 and 1 are used. When all nine are used, saveTo stays -1 and the menu does not
		// open.
		for (int i = 0; i < 9; i++)
		{
			tempString = PlayerPrefs.GetString("CMG_" + i + "_UserName",
				 string.Empty);
			if (tempString == string.Empty)
			{
				saveTo = i;
				break;
			}
		}
		if (saveTo == -1)
		{
			WarningPopup.ShowWarningWindow(true, "TooManyPacksTitle",
				 "TooManyPacksText");
			return;
		}
		
		ShowGamesMenu(true);
	}
	
	public void CloseGamesButton()
	{
		ShowGamesMenu(false);
	}
	
	/// <summary>
	/// The game type screen opens over this screen; closing it returns to this screen.
	/// </summary>
	private void ShowGamesMenu(bool show)
	{
		if (OnPressedSecondary != null)
		{
			OnPressedSecondary(show ? GlobalState.SecondaryScreens.Games_Settings_CustomType
				 : GlobalState.SecondaryScreens.Games_Custom);
		}
		if (OnChangeStatusOfTopBar != null)
		{
			if (show)
			{
				OnChangeStatusOfTopBar("CustomGameType", GlobalState.AndroidTopBarIcon.None);
			}
			else
			{
				OnChangeStatusOfTopBar("chooseChords", GlobalState.AndroidTopBarIcon.Gear);
			}
		}
		if (show)
		{
			gamesMenu.gameObject.SetActive(true);
		}
		if (gamesMenu != null)
		{
			if (show)
			{
				StartCoroutine(gamesMenu.OpenCoroutine(MenuAnimation.Menu.Settings));
			}
			else
			{
				StartCoroutine(gamesMenu.CloseCoroutine(MenuAnimation.Menu.Settings));
			}
		}
	}
	
	public void CloseAllMenusButton()
	{
		CloseGamesButton();
		CloseSetsButton();
		// Zero alpha hides both menus at once, without waiting for the close animations to finish.
		gamesMenu.GetComponent<UIWidget>().alpha = 0;
		setsMenu.GetComponent<UIWidget>().alpha = 0;
	}
	
	public void OnChangeGame(int index)
	{
		Games.gameType = index;
	}

	/// <summary>
	/// Reloads saved pack index into chords and makes it the slot that SaveAndStart writes. Entries
	/// are read up to the first empty name. The root and type are fixed placeholders, because only
	/// the name, six strings and fret are stored.
	/// </summary>
	public void OnChangeSet(int index)
	{
		string tempString = string.Empty;
		// Loading replaces any chords selected so far.
		chords.Clear();
		saveTo = index;
		for (int i = 0; ; i++)
		{
			tempString = PlayerPrefs.GetString("CMG_" + index + "_" + i
				 + "_Name", string.Empty);
			if (tempString != string.Empty)
			{
				chords.Add(new Diagrams.Chords(0, ChordLibrary.ChordType.Major,
					 PlayerPrefs.GetString("CMG_" + index + "_" + i
					 + "_Name", string.Empty), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_1", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_2", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_3", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_4", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_5", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_N_6", 0), PlayerPrefs.GetInt("CMG_" + index
					 + "_" + i + "_Fret", 0), 0, ChordLibrary.ChordType.None));
			}
			else
			{
				break;
			}
		}
		
		ShowGamesMenu(true);
		
		// With the counter at zero, the next chord press starts a new selection and clears the
		// loaded chords.
		amountOfChoosedChords = 0;
	}
	
	public void OnDeleteSet(int index)
	{
		// Blanking UserName frees the slot; the chord names are removed so that a smaller pack
		// saved there later does not load the old chords after its own.
		PlayerPrefs.SetString("CMG_" + index + "_UserName", string.Empty);
		for (int i = 0; PlayerPrefs.GetString("CMG_" + index + "_" + i + "_Name",
			 string.Empty) != string.Empty; i++)
		{
			PlayerPrefs.DeleteKey("CMG_" + index + "_" + i + "_Name");
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// An active press adds the chord that diagrams returns for this pack and index; an inactive
	/// press removes matching entries. The counter changes before the list does.
	/// </summary>
	public void ChordPressed(bool active, int chord, int pack)
	{
		if (amountOfChoosedChords == 0)
		{
			chords.Clear();
		}
		if (active)
		{
			amountOfChoosedChords++;
		}
		else
		{
			amountOfChoosedChords--;
		}
		
		Diagrams.Chords tempChord = diagrams.GetChord(pack, chord);
		if (active)
		{
			chords.Add(tempChord);
		}
		else
		{
			// Walks backwards so RemoveAt does not skip the following entry. Every entry that
			// matches by name, fret and second string value is removed, so duplicates go together.
			for (int i = chords.Count - 1; i >= 0; i--)
			{
				if (chords[i].name == tempChord.name) 
				{
					if (chords[i].fret == tempChord.fret)
					{
						if (chords[i].strings[1] == tempChord.strings[1])
						{
							chords.RemoveAt(i);
						}
					}
				}
			}
		}
	}
	
	public void OpenShop()
	{
		GUIStarterAndLoader.Instance.OpenShopTab(0);
	}
	
	public void ShowUnlock()
	{
		unlockPopup.SetActive(true);
	}
	
	public void CloseUnlock()
	{
		unlockPopup.SetActive(false);
	}
}
