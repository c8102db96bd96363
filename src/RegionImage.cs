/*
 * Sets this Image's sprite when the object starts, choosing from region and sprite pairs by the
 * player's region; RegionalSprite is one such pair.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Displays image based on player region.
/// </summary>
[System.Serializable]
public struct RegionalSprite
{
	[SerializeField]
	private CountryCodes _region;

	[SerializeField]
	private Sprite _sprite;

	public CountryCodes Region
	{
		get { return _region; }
	}

	public Sprite Sprite
	{
		get { return _sprite; }
	}
}

[RequireComponent(typeof(Image))]
public class RegionImage : MonoBehaviour
{
	[SerializeField]
	private RegionalSprite[] _regionImages;

	private void Start()
	{
		// With no list or no matching region, the sprite stays unchanged; the loop never breaks,
		// so the last matching entry wins.
		if (_regionImages != null)
		{
			CountryCodes region = SingletonBase<GameManager>.Instance.PlayerRegion;
			Image image = GetComponent<Image>();

			for (int i = 0; i < _regionImages.Length; i++)
			{
				if (_regionImages[i].Region == region)
				{
					image.sprite = _regionImages[i].Sprite;
				}
			}
		}
	}
}
