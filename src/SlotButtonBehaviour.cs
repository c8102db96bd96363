/*
 * Redraws a shop slot button for one content item. The label shows the item's name if the player
 * owns it. Otherwise it shows nothing for achievement items, a store price for IAP items, or a
 * bolt price for the other rarities. Icon and button sprites then come from the "has" or "has not"
 * set whose rarity matches, with a separate icon used in the CN region.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotButtonBehaviour : MonoBehaviour
{
	public SlotButtonSet[] hasEntries;

	public SlotButtonSet[] hasNotEntries;

	public float defaultContentTextWidth;

	public SoundButton _button;

	public Image _buttonImage;

	public Image _iconImage;

	public Text _contentText;

	public LayoutElement _contentTextLayout;

	/// <summary>
	/// Always makes the button interactable again, which undoes DisableButton for the button
	/// itself.
	/// </summary>
	public void RefreshSlotButton(ContentInfoScriptable info)
	{
		this._button.interactable = true;
		// Ownership decides both the label text and which sprite-set array is searched below.
		bool flag = SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(info.ItemType, info.ID);
		SlotButtonSet[] slotButtonSets = (!flag) ? this.hasNotEntries : this.hasEntries;
		if (flag)
		{
			this._contentTextLayout.preferredWidth = this.defaultContentTextWidth;
			this._contentText.text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);
		}
		else if (info.Rarity == Rarity.Achievement)
		{
			// A zero preferred width collapses the empty label so it takes no layout space.
			this._contentTextLayout.preferredWidth = 0f;
			this._contentText.text = string.Empty;
		}
		else if (info.Rarity == Rarity.IAP)
		{
			this._contentTextLayout.preferredWidth = 60f;
			// Every IAP-rarity slot reads its price from this one SKU.
			string sku = "sku_golden_helmet";
			this._contentText.text = SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(sku);
		}
		else
		{
			this._contentTextLayout.preferredWidth = this.defaultContentTextWidth;
			// The price is chosen by rarity and theme and shown as a plain number.
			this._contentText.text = RewardValues.GetRarityBoltPrice(info.Rarity, info.Theme).ToString();
		}
		// Every set whose rarity matches is applied, so with duplicate rarities the last one wins.
		// If none match, the sprites are left unchanged.
		for (int i = 0; i < slotButtonSets.Length; i++)
		{
			SlotButtonSet slotButtonSet = slotButtonSets[i];
			if (slotButtonSets[i].rarity == info.Rarity)
			{
				if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN)
				{
					if (slotButtonSet.iconSpriteChina == null)
					{
						this._iconImage.gameObject.SetActive(false);
					}
					else
					{
						this._iconImage.sprite = slotButtonSet.iconSpriteChina;
						this._iconImage.gameObject.SetActive(true);
					}
				}
				else if (slotButtonSet.iconSprite == null)
				{
					this._iconImage.gameObject.SetActive(false);
				}
				else
				{
					this._iconImage.sprite = slotButtonSet.iconSprite;
					this._iconImage.gameObject.SetActive(true);
				}
				this._buttonImage.sprite = slotButtonSet.buttonUpSprite;
				this._button.spriteState = new SpriteState
				{
					pressedSprite = slotButtonSet.buttonDownSprite,
					disabledSprite = slotButtonSet.disabledSprite
				};
			}
		}
	}

	/// <summary>
	/// Hides the label and icon and blocks clicks. A later RefreshSlotButton restores
	/// interactability and, when a matching set has an icon, the icon, but not the label.
	/// </summary>
	public void DisableButton()
	{
		this._contentText.gameObject.SetActive(false);
		this._iconImage.gameObject.SetActive(false);
		this._button.interactable = false;
	}
}
