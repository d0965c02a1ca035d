/*
 * Shows a level number, a progress ring filled as level/15 and a localized difficulty tier, or a
 * blank state for negative levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIcon : MonoBehaviour
{
	public Text levelText;
	public Text difficultyText;

	public Image roundedImage;

	public void SetLevel(int realLevel)
	{
		if(realLevel < 0)
		{
			levelText.text = "?";
			roundedImage.fillAmount = 0f;
			difficultyText.text = string.Empty;
		}
		else
		{
			levelText.text = realLevel.ToString();
			// E.g. level 6 fills 0.4 of the ring and falls in the Intermediate tier (6 to 10); 0
			// to 5 is Beginner and above 10 is Advanced.
			roundedImage.fillAmount = realLevel / 15f;

			if(realLevel <= 5)
				difficultyText.text = Localization.Get("Beginner");
			else if(realLevel <= 10)
				difficultyText.text = Localization.Get("Intermediate");
			else
				difficultyText.text = Localization.Get("Advanced");
		}
	}
}
