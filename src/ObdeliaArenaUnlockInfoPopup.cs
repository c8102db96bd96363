/*
 * Info popup for an arena that unlocks by owning a set of cars. SetArena shows the arena's
 * thumbnail and name and one image per required car, tinted grey while the player lacks that car;
 * car images beyond the required count are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObdeliaArenaUnlockInfoPopup : Popup
{
	[SerializeField]
	private Image _arenaImage;
	[SerializeField]
	private Text _arenaName;
	[SerializeField]
	private Image[] _requiredCarImages;

	public void SetArena(ArenaContentInfoScriptable arena)
	{
		_arenaImage.sprite = arena.Thumb;
		_arenaName.text = SingletonBase<LocalizationManager>.Instance.GetString(arena.NameKey);
		var requiredCars = arena._requiredOwnedItemsToUnlock ?? new CarContentInfoScriptable[0];
		for (int i = 0; i < _requiredCarImages.Length; i++)
		{
			bool used = i < requiredCars.Length;
			_requiredCarImages[i].gameObject.SetActive(used);
			if (used)
			{
				_requiredCarImages[i].sprite = requiredCars[i].Thumb;
				_requiredCarImages[i].color = requiredCars[i].IsOwned ? Color.white : Color.gray;
			}
		}
	}
}
