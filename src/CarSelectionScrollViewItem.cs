/*
 * Builds one tile of a car or item picker list: CreateScrollViewItem sizes the image to its first
 * sprite, tints locked items black, and either shows the name or hides it behind an info button
 * that opens a popup. When more than one sprite is given, Update steps through them as a looping
 * frame animation. OnClick hands objectId to CarSelector, and setScrollParent stores the owning
 * scroll view for derived tiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelectionScrollViewItem : ScrollViewItem
{
	public GameObject nameObj;
	public GameObject infobuttonObj;
	public GameObject imageObj;
	public GameObject questionMark;
	public GameObject trophyImage;
	public GameObject trophyLabel;
	[HideInInspector]
	public string name;
	public int objectId;
	[HideInInspector]
	public Sprite[] sprites;
	public bool isLocked;

	private Image _image;
	private bool rotate = false;
	private float _rotateInterval = 0.5f;
	private float _timer = 0.0f;
	private int _frame = 0;
	// This variable holds the sprites used for rotation
	private Sprite[] rotatingSprites;
	protected CarScrollView scroll;
	private MenuHandler _menuHandlerScript;

	private void Update()
	{
		if (rotate)
		{
			// Unscaled time ignores the game's time scaling, so frames change every half
			// second of real time even when gameplay is slowed.
			_timer += Time.unscaledDeltaTime;

			if (_timer >= _rotateInterval)
			{
				_timer = 0.0f;
				// Each frame is resized to its own sprite rectangle, so frames of different sizes
				// keep their pixel size; with three sprites the order is 0, 1, 2, 0 and so on.
				_image.rectTransform.sizeDelta = new Vector2(rotatingSprites[_frame].rect.width, rotatingSprites[_frame].rect.height);
				_image.sprite = rotatingSprites[_frame];
				_frame++;

				if(_frame >= rotatingSprites.Length)
				{
					_frame = 0;
				}
			}
		}
	}

	public void setScrollParent(CarScrollView scroll)
	{
		this.scroll = scroll;
	}

	/// <param name="name">Name.</param>
	/// <param name="sprite">Sprite.</param>
	/// <param name="hasButton">If set to <c>true</c> has button.</param>
	/// <param name="hasQuestionMark">If set to <c>true</c> has question mark.</param>
	/// <param name="locked">If set to <c>true</c> locked.</param>
	public virtual void CreateScrollViewItem(string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue)
	{
		isLocked = locked;
		// A null array logs and returns before the image is touched; a non-null array must still
		// hold at least one sprite, since element 0 is read below.
		if (sprite == null){
			Debug.LogError("No sprite for: " + name);
			return;
		}
		_image = imageObj.GetComponent<Image>();
		_image.rectTransform.sizeDelta = new Vector2(sprite[0].rect.width, sprite[0].rect.height);

		if(itemType == Utils.ItemType.Helmet && !isBlue)
		{
			// Negating the x scale mirrors the image horizontally.
			_image.rectTransform.localScale = new Vector2(-_image.rectTransform.localScale.x, _image.rectTransform.localScale.y);
		}

		// Grays out the sprite that is locked (shaded black)
		if( locked ) {
			_image.color = Color.black;
		}

		if( !hasButton ) {
			infobuttonObj.SetActive(false);
			if(locked) {
				nameObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("locked");
			}
			else {
				nameObj.GetComponent<Text>().text = name;
			}
		}
		else{
			nameObj.GetComponent<Text>().text = name;
			nameObj.SetActive(false);
			// The arguments are evaluated at click time, so objectId is read then rather than now.
			infobuttonObj.GetComponent<Button>().onClick.AddListener(() => ShowAchievementItemPopup(name, itemType, objectId, sprite[0]));
		}

		if( !hasQuestionMark ){
			questionMark.SetActive (false);
		}

		SetImageContent(sprite[0]);

		// A single sprite stays static; only arrays of two or more start the Update animation.
		if(sprite.Length > 1)
		{
			// set this to the actual sprites used for rotating
			rotatingSprites = sprite;
			rotate = true;
		}
	}

	/// <summary>
	/// Chooses between two popups: a purchase popup for the special helmet, whose confirm button
	/// starts the store purchase and whose price text comes from the IAP manager, and a description
	/// popup for everything else that shows the item's achievement condition.
	/// </summary>
	private void ShowAchievementItemPopup(string title, Utils.ItemType type, int id, Sprite sprite)
	{
		if(_menuHandlerScript == null)
			_menuHandlerScript = GetComponentInParent<MenuHandler>();

		// Golden helmet is a special case and has a different popup. 
		if(type == Utils.ItemType.Helmet && id == 999)
		{
			Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.Iap);
			string goldenHelmetSKU = "sku_golden_helmet";

			Popup.BtnDelegate buttonCancelCallback = () =>
			{
				popup.Hide();
			};
			Popup.BtnDelegate buttonConfirmCallback = () =>
			{
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(goldenHelmetSKU);
			};

			popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title),
				SingletonBase<LocalizationManager>.Instance.GetString("golden_helmet_description"),
				SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(goldenHelmetSKU),
				string.Empty,
				string.Empty,
				sprite, new Vector2(4, 4), buttonConfirmCallback, buttonCancelCallback);

			_menuHandlerScript.ShowPopup(popup); 
		}

		else
		{

			Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.ImageWithDescriptionPopup);

			Popup.BtnDelegate buttonCancelCallback = () =>
			{
				popup.Hide();
			};

			var condition = StaticDataObjects.GetAchievementConditionForItem(type, objectId);
			string description = condition == null ? string.Empty : condition.GetLocalizedDescription();
			// Line breaks in the localized condition become spaces; a missing condition gives an
			// empty description.
			description = description.Replace("\n", " ");

			// Image scale in the popup: 1.5 by default, 1 for levels, 4 for helmets.
			Vector2 imageSize = new Vector2(1.5f, 1.5f);
			if (type == Utils.ItemType.Level) imageSize = Vector2.one;
			else if (type == Utils.ItemType.Helmet) imageSize = new Vector2(4f,4f);

			popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title),
				description, 
				string.Empty,
				string.Empty,
				string.Empty,
				sprite, imageSize, buttonCancelCallback, null);

			_menuHandlerScript.ShowPopup(popup);

		}
	}

	/// <summary>
	/// Sets the content the button.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	private void SetImageContent(Sprite sprite)
	{
		_image.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		_image.sprite = sprite;
		
		// A LayoutElement, if present, gets the sprite size as its preferred size so a parent
		// layout group gives the tile room for the image.
		LayoutElement layout = GetComponent<LayoutElement>();
		if(layout != null)
		{
			layout.preferredWidth = sprite.rect.width;
			layout.preferredHeight = sprite.rect.height;
		}
	}

	/// <summary>
	/// Raises the button on click event.
	/// </summary>
	public virtual void OnClick()
	{
		CarSelector.Instance.SetCar(objectId);
	}
}
