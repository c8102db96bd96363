/*
 * The frame sprite drawn around an item of one rarity.
 */
using System;
using UnityEngine;

[Serializable]
public class RarityFrameEntry
{
	public Rarity rarity;
	public Sprite rarityFrame;
}
