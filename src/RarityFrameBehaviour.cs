/*
 * Sets a frame Image's sprite from a per-rarity table of entries. Assigning Rarity looks up the
 * matching entry before it stores the value. SwitchObdeLiaRarity skips the table, uses the
 * single serialized border and records the rarity as IAP.
 */
using UnityEngine;
using UnityEngine.UI;

public class RarityFrameBehaviour : MonoBehaviour
{
	[SerializeField]
	private Sprite obdeLiaBorder;

	[SerializeField]
	private RarityFrameEntry[] frameEntries;

	private Rarity _rarity;

	public Rarity Rarity
	{
		get
		{
			return this._rarity;
		}
		// The stored rarity changes only when a table entry matches. Otherwise the old value is
		// kept and an error is logged, though the object has already been switched on.
		set
		{
			if (this.SwitchRarityFrameGraphic(value))
			{
				this._rarity = value;
			}
			else
			{
				Debug.LogError("ERROR! Rarity frame graphic not set for " + value.ToString());
			}
		}
	}

	/// <summary>
	/// Returns true on the first entry whose rarity matches, even when that entry has no sprite. In
	/// that case the frame object is hidden. Returns false when no entry matches.
	/// </summary>
	private bool SwitchRarityFrameGraphic(Rarity rarity)
	{
		// Activates first, so a frame hidden by an earlier sprite-less rarity reappears when a
		// later rarity has a sprite.
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		for (int i = 0; i < this.frameEntries.Length; i++)
		{
			if (this.frameEntries[i].rarity == rarity)
			{
				if (this.frameEntries[i].rarityFrame == null)
				{
					base.gameObject.SetActive(false);
				}
				else
				{
					Image component = base.GetComponent<Image>();
					component.sprite = this.frameEntries[i].rarityFrame;
					// Resizes the RectTransform to the new sprite's pixel size, so frames of
					// different sizes are not stretched.
					component.SetNativeSize();
				}
				return true;
			}
		}
		return false;
	}

	public void SwitchObdeLiaRarity()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		Image component = base.GetComponent<Image>();
		component.sprite = this.obdeLiaBorder;
		component.SetNativeSize();
		this._rarity = Rarity.IAP;
	}
}
