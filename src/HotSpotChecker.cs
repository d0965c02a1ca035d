/*
 * Shows per-item "not yet visited" counters as badges, with visits stored as 0/1 PlayerPrefs flags
 * and cached in static fields shared by every badge instance. FirstTime must fill those caches
 * before any badge is enabled, because ChangeNumber reads them directly. Any code calls
 * Recalculate with an item id; the static event reaches every enabled badge, each of which records
 * the visit in the shared cache and PlayerPrefs, then recomputes the count for its own id. A badge
 * whose count reaches zero deactivates its label's parent.
 */
using UnityEngine;
using System;

public class HotSpotChecker : MonoBehaviour 
{
	public UILabel hotSpotText;
	
	/// <summary>
	/// Selects what this badge counts: Games sums the six game slots, Tools sums the two tool
	/// slots, and single ids show 1 or 0.
	/// </summary>
	public RedDots id = RedDots.Games;
	public static event Action<RedDots> hotSpotsRecalculate;

	/// <summary>
	/// Both the length of gameRedDots and the total that the Games badge subtracts from.
	/// </summary>
	private const int max = 6;
	/// <summary>
	/// Slot value 1 means visited and 0 means not; Game6 and GameYS have no slot.
	/// </summary>
	private static int[] gameRedDots;
	private static int[] toolsRedDots;
	private static int privarenRedDots;
	private static int skillTestRedDots;
	
	/// <summary>
	/// Values from 0 to 5 index gameRedDots. Values of -10 or below, other than SkillTest's, mean
	/// "no own flag, just refresh". Game6 maps to 6, which is past the array length of 6, so it
	/// never reaches the array.
	/// </summary>
	public static int Converter(RedDots dotsEnum)
	{
		switch(dotsEnum)
		{
		case RedDots.Game1: return 0;
		case RedDots.Game2: return 1;
		case RedDots.Game3: return 2;
		case RedDots.Game4: return 3;
		case RedDots.Game5: return 4;
		case RedDots.Game7: return 5;
		case RedDots.Game6: return 6;
		case RedDots.GameYS: return -90;
		case RedDots.Privaren: return 20;
		case RedDots.SkillTest: return -25;
		case RedDots.Metronome: return 10;
		case RedDots.Library: return 15;
		case RedDots.Games: return -1;
		case RedDots.Tools: return -2;
		default: return -100;
		}
	}
	
	/// <summary>
	/// Missing PlayerPrefs keys read as 0, so on a fresh install every item counts as unvisited.
	/// </summary>
	public static void FirstTime()
	{
		gameRedDots = new int[max];
		gameRedDots[Converter(RedDots.Game1)] = PlayerPrefs.GetInt("Game1Click", 0);
		gameRedDots[Converter(RedDots.Game2)] = PlayerPrefs.GetInt("Game2Click", 0);
		gameRedDots[Converter(RedDots.Game3)] = PlayerPrefs.GetInt("Game3Click", 0);
		gameRedDots[Converter(RedDots.Game4)] = PlayerPrefs.GetInt("Game4Click", 0);
		gameRedDots[Converter(RedDots.Game5)] = PlayerPrefs.GetInt("Game5Click", 0);
		gameRedDots[Converter(RedDots.Game7)] = PlayerPrefs.GetInt("Game7Click", 0);
		
		skillTestRedDots = PlayerPrefs.GetInt("SkillTestClick", 0);
		privarenRedDots = PlayerPrefs.GetInt("PrivarenClick", 0);
		
		toolsRedDots = new int[2];
		toolsRedDots[0] = PlayerPrefs.GetInt("ToolsMetronome", 0);
		toolsRedDots[1] = PlayerPrefs.GetInt("ToolsLibrary", 0);
	}
	
	private void Start()
	{
		ChangeNumber();
	}
	
	/// <summary>
	/// Writing the same flag once per enabled badge is harmless, because the value stored is always
	/// 1.
	/// </summary>
	public static void Recalculate(RedDots hotspot)
	{
		if(hotSpotsRecalculate != null)
		{
			hotSpotsRecalculate(hotspot);
		}
	}
	
	private void RecalculateEvent(RedDots hotspot)
	{
		// Group ids and ids that map to -10 or below (but SkillTest) only refresh the badge,
		// without storing a visit.
		if(hotspot == RedDots.Games || hotspot == RedDots.Tools || (Converter(hotspot) <= -10 && hotspot != RedDots.SkillTest))
		{
			ChangeNumber();
		}
		else if(hotspot == RedDots.Privaren)
		{
			if(privarenRedDots == 0)
			{
				PlayerPrefs.SetInt("PrivarenClick", 1);
				privarenRedDots = 1;
			}
			
			ChangeNumber();
		}
		else if(hotspot == RedDots.SkillTest)
		{
			if(skillTestRedDots == 0)
			{
				PlayerPrefs.SetInt("SkillTestClick", 1);
				skillTestRedDots = 1;
			}
			
			ChangeNumber();
		}
		else if(hotspot == RedDots.Metronome)
		{
			if(toolsRedDots[0] == 0)
			{
				PlayerPrefs.SetInt("ToolsMetronome", 1);
				toolsRedDots[0] = 1;
			}
			
			ChangeNumber();
		}
		else if(hotspot == RedDots.Library)
		{
			if(toolsRedDots[1] == 0)
			{
				PlayerPrefs.SetInt("ToolsLibrary", 1);
				toolsRedDots[1] = 1;
			}
			
			ChangeNumber();
		}
		else if(Converter(hotspot) < gameRedDots.Length)
		{
			switch(hotspot)
			{
			case RedDots.Game1: PlayerPrefs.SetInt("Game1Click", 1); break;
			case RedDots.Game2: PlayerPrefs.SetInt("Game2Click", 1); break;
			case RedDots.Game3: PlayerPrefs.SetInt("Game3Click", 1); break;
			case RedDots.Game4: PlayerPrefs.SetInt("Game4Click", 1); break;
			case RedDots.Game5: PlayerPrefs.SetInt("Game5Click", 1); break;
			case RedDots.Game6: PlayerPrefs.SetInt("Game6Click", 1); break;
			case RedDots.Game7: PlayerPrefs.SetInt("Game7Click", 1); break;
			case RedDots.GameYS: PlayerPrefs.SetInt("GameYSClick", 1); break;
			}
			
			gameRedDots[Converter(hotspot)] = 1;
			ChangeNumber();
		}
		else
		{
			ChangeNumber();
		}
	}
	
	private void ChangeNumber()
	{
		// Example: with id Games and slots {1,1,0,1,0,0}, count is 3, so the badge shows "3"; with
		// all six visited it shows nothing.
		int unvisitedCount = 0;
		
		if(id == RedDots.Games)
		{
			int count = 0;
			
			for(int item = 0; item < max; item++)
			{
				count += gameRedDots[item];
			}
			
			unvisitedCount = max - count;
		}
		else if(id == RedDots.Tools)
		{
			int count = 0;
			
			for(int item = 0; item < 2; item++)
			{
				count += toolsRedDots[item];
			}
			
			unvisitedCount = 2 - count;
		}
		else if(id == RedDots.Metronome)
		{
			unvisitedCount = 1 - toolsRedDots[0];
		}
		else if(id == RedDots.Library)
		{
			unvisitedCount = 1 - toolsRedDots[1];
		}
		else if(id == RedDots.SkillTest)
		{
			unvisitedCount = 1 - skillTestRedDots;
		}
		else if(id == RedDots.Privaren)
		{
			unvisitedCount = 1 - privarenRedDots;
		}
		else if(Converter(id) <= -10)
		{
			unvisitedCount = 0;
		}
		else if(Converter(id) < max)
		{
			unvisitedCount = 1 - gameRedDots[Converter(id)];
		}
		else
		{
			unvisitedCount = 0;
		}
		
		// A zero or negative count deactivates the parent object instead of showing "0"; this
		// method never activates it again.
		if(unvisitedCount > 0)
		{
			hotSpotText.text = string.Empty + unvisitedCount;
		}
		else
		{
			hotSpotText.transform.parent.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Subscription is tied to the enabled state, so inactive badges miss events and resync when
	/// they are shown again.
	/// </summary>
	private void OnEnable()
	{
		hotSpotsRecalculate += RecalculateEvent;
		ChangeNumber();
	}
	
	private void OnDisable()
	{
		hotSpotsRecalculate -= RecalculateEvent;
	}
}
