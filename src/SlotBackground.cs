/*
 * Swaps the Image sprite between an active and an inactive background whenever IsActive is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotBackground : MonoBehaviour
{
	public Sprite activeBackground;

	public Sprite inactiveBackground;

	/// <summary>
	/// Starts true without touching the sprite, so the Image keeps its authored sprite until
	/// IsActive is first set.
	/// </summary>
	private bool _isActive = true;

	public bool IsActive
	{
		get
		{
			return this._isActive;
		}
		set
		{
			this._isActive = value;
			Sprite sprite = (!this._isActive) ? this.inactiveBackground : this.activeBackground;
			base.GetComponent<Image>().sprite = sprite;
		}
	}
}
