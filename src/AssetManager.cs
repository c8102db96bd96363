/*
 * Gives the game's sprites by name, loaded once from "Sprites/<name>" and kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : SingletonBase<AssetManager>
{
	readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

	public Sprite GetSprite(string name)
	{
		Sprite sprite;
		if (!_sprites.TryGetValue(name, out sprite))
		{
			sprite = Resources.Load<Sprite>("Sprites/" + name);
			_sprites[name] = sprite;
		}
		return sprite;
	}
}
