/*
 * Chooses the logo sprite and shows or hides the achievement button once, on Start, according to
 * the player's region.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoHelper : MonoBehaviour
{
	private void Start()
	{
		this._logo = base.GetComponent<Image>();
		// The CN region gets the localized logo and has no achievement button. All other regions
		// get the normal logo and show the button.
		if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN)
		{
			this._logo.sprite = this.localizedLogo;
			this.achievementButton.SetActive(false);
		}
		else
		{
			this._logo.sprite = this.normalLogo;
			this.achievementButton.SetActive(true);
		}
	}

	public Sprite normalLogo;

	public Sprite localizedLogo;

	private Image _logo;

	public GameObject achievementButton;
}
