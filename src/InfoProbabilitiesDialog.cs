/*
 * Fills a localized description and paired rarity and percentage labels. Each list is written only
 * as far as both the labels and the values reach, and other labels keep their current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoProbabilitiesDialog : DADialog
{
	public void SetUp(string[] rarities, int[] Probabilities, string description)
	{
		if (this.DescriptionText != null)
		{
			this.DescriptionText.text = SingletonBase<LocalizationManager>.Instance.GetString(description);
		}
		if (this.RaritiesTexts != null && rarities != null)
		{
			// With 5 labels and 3 rarities, only the first 3 labels change.
			for (int i = 0; i < Mathf.Min(this.RaritiesTexts.Length, rarities.Length); i++)
			{
				this.RaritiesTexts[i].text = SingletonBase<LocalizationManager>.Instance.GetString(rarities[i]);
			}
		}
		if (this.ProbabilitiesTexts != null && Probabilities != null)
		{
			for (int j = 0; j < Mathf.Min(this.ProbabilitiesTexts.Length, Probabilities.Length); j++)
			{
				// An int becomes its text plus a percent sign, e.g. 25 gives "25%".
				this.ProbabilitiesTexts[j].text = Probabilities[j] + "%";
			}
		}
	}

	public Text DescriptionText;

	public Text[] RaritiesTexts;

	public Text[] ProbabilitiesTexts;
}
