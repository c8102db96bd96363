/*
 * The sprites of a collection slot button for items of one rarity: its icon (with a variant for
 * the CN region) and the button's up, down and disabled looks.
 */
using System;
using UnityEngine;

[Serializable]
public class SlotButtonSet
{
	public Rarity rarity;
	public Sprite iconSprite;
	public Sprite iconSpriteChina;
	public Sprite buttonUpSprite;
	public Sprite buttonDownSprite;
	public Sprite disabledSprite;
}
