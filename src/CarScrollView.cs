/*
 * Fills a scroll list for one player with a random-car entry at index 0, followed by every
 * slot-machine, IAP and achievement car, with opened cars sorted first. CreateList builds the
 * sorted list and sets the count. The base scroller then asks ObjectAtIndex for items as they come
 * into view, and each item is built once and cached by its index. Selecting an item writes that
 * car's ID, or 0 for random, into the match settings for player 1 or 2 and records whether the car
 * is unlocked. CreateList must run before any item is requested, because ObjectAtIndex reads _cars
 * and _itemCache.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZENBERA;
using System;

public class CarScrollView : ScrollViewBehavior
{
	public GameObject scrollViewItemPrefab;
	public GameObject highlightImageObj;

	private const bool HIDE_ACHIEVEMENT_CARS = false;

	/// <summary>
	/// Set true only at the end of CreateList, so it shows that the car list and item count are
	/// ready.
	/// </summary>
	public bool carListCreated = false;

	/// <summary>
	/// A value of 1 picks the blue thumbnails and writes to player 1's cars; any other value uses
	/// the red thumbnails and player 2's cars.
	/// </summary>
	public int playerIndex = 1;
	private bool _unlockedItemSelected = true;
	/// <summary>
	/// True when the selected entry is the random one or a car whose ID is in openCarIds;
	/// ItemSelected keeps it up to date.
	/// </summary>
	public bool UnlockedItemSelected {
		get {
			return _unlockedItemSelected;
		}
		private set {
			_unlockedItemSelected = value;
		}
	}
	/// <summary>
	/// Number of cars whose IsOwned is true, recounted by CreateList; ItemCountChanged sizes the
	/// scroll range from this count rather than from the whole list.
	/// </summary>
	private int ownedCars = 0;

	protected List<CarContentInfoScriptable> _cars = new List<CarContentInfoScriptable> ();
	/// <summary>
	/// Built items keyed by list index, where 0 is the random entry and car i sits at index i+1.
	/// </summary>
	protected Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

	public override void CreateList()
	{
		GameManager gameManager = GameManager.Instance;
		_cars.Clear ();
		_itemCache.Clear();
		CarContentInfoScriptable[] cars = ResourceManagerMono.Instance.GetCarContentInfos (new Utils.UnlockedBy[]{ Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
		ownedCars = 0;
		for (int i = 0; i < cars.Length; i++) {
			_cars.Add (cars [i]);
			if (_cars [i].IsOwned) {
				ownedCars++;
			}
		}
		// Cars in openCarIds come first, then lower numeric Theme, then lower ID, so an open car
		// always comes before a closed one whatever their themes.
		_cars.Sort ((CarContentInfoScriptable x, CarContentInfoScriptable y) => {
			bool xOpened = PlayerDataManager.Instance.PlayerData.openCarIds.Contains (x.ID);
			bool yOpened = PlayerDataManager.Instance.PlayerData.openCarIds.Contains (y.ID);
			if (xOpened && !yOpened) {
				return -1;
			}
			if (!xOpened && yOpened) {
				return 1;
			}
			int xValue = (int)x.Theme;
			int yValue = (int)y.Theme;
			if(xValue != yValue) {
				return xValue - yValue;
			}
			return x.ID.CompareTo(y.ID);
		});

		// The extra slot is the random entry at index 0.
		itemCount = _cars.Count + 1;

		OnItemSelected -= new ItemSelectedDelegate(ItemSelected);
		OnItemSelected += new ItemSelectedDelegate(ItemSelected);

		// Starts on the random entry.
		CurrentItem = 0;
		carListCreated = true;
	}

	protected override void ItemCountChanged()
	{
		if (repeating) {
			return;
		}
		//set the range that's freely scrollable
		_springLength = 60;
		_fullScrollingLength = ownedCars * distanceBetweenItems;
		_scrollMinPosition = _springLength;
		_scrollMaxPosition = _fullScrollingLength + _springLength;
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject item = null;
		try
		{
			// A missing key throws KeyNotFoundException, which is caught below and treated as not
			// yet built.
			item = _itemCache[index];
			CarSelectionScrollViewItem currentItem = item.GetComponent<CarSelectionScrollViewItem>();
			// An item built while locked whose car has since been opened switches to the unlocked
			// look: info button hidden, name shown and image untinted.
			if(currentItem.isLocked && PlayerDataManager.Instance.PlayerData.openCarIds.Contains(currentItem.objectId))
			{
				currentItem.infobuttonObj.SetActive (false);
				currentItem.nameObj.SetActive (true);
				currentItem.imageObj.GetComponent<Image> ().color = Color.white;

			} 
		}
		catch (KeyNotFoundException)
		{
			item = null;
		}

		// Builds only when asked to and only for indices 0 through _cars.Count; in every other
		// case an unbuilt index returns null.
		if(item == null && loadIfNotInCache && index <= _cars.Count)
		{
			item = CreateCarScrollViewItem((playerIndex == 1), (index == 0 ? null : _cars [index-1]));

			_itemCache[index] = item;
		}

		return item;
	}

	public override void ObjectHidden(GameObject item)
	{

	}

	protected virtual GameObject CreateCarScrollViewItem(bool isBlue, CarContentInfoScriptable car)
	{
		StringBuilder id = new StringBuilder ();
		string translatedCarName = string.Empty;

		List<Sprite> carSprites = new List<Sprite>();
		bool hasButton = false;

		if (car == null) {
			// The random entry shows several car thumbnails, so CreateScrollViewItem receives more
			// than one sprite for it.
			CarContentInfoScriptable[] randomCars = ResourceManagerMono.Instance.GetCarContentInfos (new CarID[]{ CarID.old_formula, CarID.bobcat_tractor, CarID.tractor, CarID.ambulance});
			for (int i = 0; i < randomCars.Length; i++) {
				if (isBlue) {
					carSprites.Add (randomCars [i].Thumb);
				} else {
					carSprites.Add (randomCars [i].ThumbRed);
				}
			}
			translatedCarName = LocalizationManager.Instance.GetString ("random");
		} else {
			id.Append (car.NameKey);
			translatedCarName = LocalizationManager.Instance.GetString (car.LocalizationKey);
			if (isBlue) {
				carSprites.Add (car.Thumb);
			} else {
				carSprites.Add (car.ThumbRed);
			}
			bool isLocked = false == PlayerDataManager.Instance.PlayerData.openCarIds.Contains (car.ID);
			// Only locked achievement cars get the button, and car ID 90 never does.
			if (isLocked && car.GameAvailibility == Utils.UnlockedBy.Achievement) {
				hasButton = true;
			}
			if (car.ID == 90) {
				hasButton = false;
			}
		}

		// objectId 0 marks the random entry; real cars pass their own ID.
		return CreateScrollViewItem(translatedCarName, carSprites.ToArray(), hasButton, car == null ? 0 : car.ID, isBlue);
	}

	protected virtual GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
	{
		GameObject item = Instantiate(scrollViewItemPrefab) as GameObject;
		CarSelectionScrollViewItem carSelectionScrollViewItem = item.GetComponent<CarSelectionScrollViewItem>();
		carSelectionScrollViewItem.objectId = objectId;
		// The fourth argument is true only when more than one sprite was given, and the locked
		// flag is true for any non-zero ID missing from openCarIds.
		carSelectionScrollViewItem.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId != 0 && !PlayerDataManager.Instance.PlayerData.openCarIds.Contains (objectId), Utils.ItemType.Car, isBlue);
		carSelectionScrollViewItem.setScrollParent(this);
		return item;
	}
		
	public void ItemSelected(GameObject item, ScrollViewBehavior sender)
	{
		// A null item leaves the match settings and UnlockedItemSelected unchanged.
		if (item == null) {
			return;
		}

		CarSelectionScrollViewItem carSelection = item.GetComponent<CarSelectionScrollViewItem>();
		if (playerIndex == 1) {
			// Each player's selection is stored as a one-car array.
			MatchSettings.Instance.SetP1Cars(new int[]{carSelection.objectId});
		} else {
			MatchSettings.Instance.SetP2Cars(new int[]{carSelection.objectId});
		}
		UnlockedItemSelected = carSelection.objectId == 0 || PlayerDataManager.Instance.PlayerData.openCarIds.Contains(carSelection.objectId);
	}

	/// <summary>
	/// Scrolls to the car with this ID, adding 1 to skip the random slot; an unknown ID leaves the
	/// position unchanged.
	/// </summary>
	public void GoToCar(int id) {
		for (int i = 0, L = _cars.Count; i < L; i++) {
			if (_cars [i].ID == id) {
				GoToItem (i + 1);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
		Debug.Log ("CREATING CAR LIST B");
		// Re-applies the current entry on every enable, building it if needed, so the match
		// settings agree with what the list shows.
		this.ItemSelected (this.ObjectAtIndex(CurrentItem, true), this);
	}
		
	public override void ScrollUpdate()
	{
		base.ScrollUpdate();
	}

	private void Highlight()
	{
		if (highlightImageObj != null) {
			highlightImageObj.SetActive (true);
		}
	}

	private void ResetAnimation()
	{
		if (highlightImageObj != null) {
			highlightImageObj.GetComponent<Animator> ().SetTrigger ("Reset");
		}
	}

	private void UnHighlight()
	{
		if (highlightImageObj != null) {
			highlightImageObj.SetActive (false);
		}
	}

	public void Refresh()
	{
		base.Refresh ();
		// Returns to the random entry after the base refresh.
		CurrentItem = 0;
	}
}
