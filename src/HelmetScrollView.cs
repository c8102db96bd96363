/*
 * Helmet carousel for one player, built like the car list: a random-helmet entry at index 0, then
 * every slot-machine, IAP and achievement helmet with owned helmets first. Items are built once
 * and cached by index. The centred entry's helmet ID, or 0 for random, goes into the match
 * settings for player 1 or 2, and UnlockedItemSelected tells whether the player owns it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelmetScrollView : ScrollViewBehavior
{
	public GameObject scrollViewItemPrefab;
	/// <summary>
	/// 1 uses the blue thumbnails and player 1's helmet; any other value the red ones and player 2.
	/// </summary>
	public int playerIndex = 1;

	private List<HelmetContentInfoScriptable> _helmets = new List<HelmetContentInfoScriptable>();
	private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

	public bool UnlockedItemSelected { get; private set; } = true;

	public override void CreateList()
	{
		_helmets.Clear();
		_itemCache.Clear();
		_helmets.AddRange(ResourceManagerMono.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[]{ Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement }));
		_helmets.Sort((x, y) => {
			bool xOpened = IsOpen(x.ID);
			bool yOpened = IsOpen(y.ID);
			if (xOpened != yOpened) {
				return xOpened ? -1 : 1;
			}
			if (x.Theme != y.Theme) {
				return (int)x.Theme - (int)y.Theme;
			}
			return x.ID.CompareTo(y.ID);
		});

		// The extra slot is the random entry at index 0.
		itemCount = _helmets.Count + 1;
		ItemCountChanged();

		OnItemSelected += ItemSelected;
		CurrentItem = 0;
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject item;
		if (_itemCache.TryGetValue(index, out item)) {
			// An item built locked whose helmet has since been opened gets the unlocked look.
			CarSelectionScrollViewItem viewItem = item.GetComponent<CarSelectionScrollViewItem>();
			if (viewItem.isLocked && IsOpen(viewItem.objectId)) {
				viewItem.isLocked = false;
				viewItem.infobuttonObj.SetActive(false);
				viewItem.nameObj.SetActive(true);
				viewItem.imageObj.GetComponent<Image>().color = Color.white;
			}
			return item;
		}
		if (!loadIfNotInCache || index > _helmets.Count) {
			return null;
		}
		item = CreateHelmetScrollViewItem(index == 0 ? null : _helmets[index - 1]);
		_itemCache[index] = item;
		return item;
	}

	public override void ObjectHidden(GameObject item)
	{
	}

	private GameObject CreateHelmetScrollViewItem(HelmetContentInfoScriptable helmet)
	{
		bool isBlue = playerIndex == 1;
		List<Sprite> sprites = new List<Sprite>();
		string itemName;
		bool hasButton = false;
		if (helmet == null) {
			// The random entry shows the first few helmets of the list.
			for (int i = 0; i < _helmets.Count && i < 4; i++) {
				sprites.Add(isBlue ? _helmets[i].Thumb : _helmets[i].ThumbRed);
			}
			itemName = LocalizationManager.Instance.GetString("random");
		} else {
			sprites.Add(isBlue ? helmet.Thumb : helmet.ThumbRed);
			itemName = LocalizationManager.Instance.GetString(helmet.LocalizationKey);
			hasButton = !IsOpen(helmet.ID) && helmet.GameAvailibility == Utils.UnlockedBy.Achievement;
		}
		int objectId = helmet == null ? 0 : helmet.ID;

		GameObject item = Instantiate(scrollViewItemPrefab);
		CarSelectionScrollViewItem viewItem = item.GetComponent<CarSelectionScrollViewItem>();
		viewItem.objectId = objectId;
		viewItem.CreateScrollViewItem(itemName, sprites.ToArray(), hasButton, sprites.Count > 1, objectId != 0 && !IsOpen(objectId), Utils.ItemType.Helmet, isBlue);
		return item;
	}

	public void ItemSelected(GameObject item, ScrollViewBehavior sender)
	{
		if (item == null) {
			return;
		}
		int id = item.GetComponent<CarSelectionScrollViewItem>().objectId;
		if (playerIndex == 1) {
			MatchSettings.Instance.p1Helmet = id;
		} else {
			MatchSettings.Instance.p2Helmet = id;
		}
		UnlockedItemSelected = id == 0 || IsOpen(id);
	}

	/// <summary>
	/// Scrolls to the helmet with this ID, past the random slot; an unknown ID does nothing.
	/// </summary>
	public void GoToHelmet(int id)
	{
		int index = _helmets.FindIndex(h => h.ID == id);
		if (index >= 0) {
			GoToItem(index + 1);
		}
	}

	public new void Refresh()
	{
		base.Refresh();
		CurrentItem = 0;
	}

	private static bool IsOpen(int id)
	{
		return PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(id);
	}
}
