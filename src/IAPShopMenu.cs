/*
 * Builds a horizontally scrolling store from section headers and purchase cards, then scrolls
 * smoothly to the section the game asked for. OnEnable rebuilds everything on each enable: it
 * makes a header with CreateDivider, then cards for that section with MakeButton, and both add to
 * a running content width that finally sizes the scroll content. DidEnterMenu runs after the
 * build, picks a header from CurrentTab and calls SnapTo, which animates the content with a
 * coroutine. OnDisable and Refresh destroy all built children, and a pointer-down on the scroll
 * view stops the snap animation.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utils;
using IapControllers;



public class IAPShopMenu : MenuScreenBase
{
	public RectTransform scrollViewContent;
	public GameObject IapCardPrefab;
	public GameObject IapCardPrefabChristmas;
	public GameObject IapCardPrefabGrandPrix;
	public GameObject IapCardPrefabStarterPack;

	[SerializeField] GameObject IapCardPrefabWinter;
	[SerializeField] GameObject IapCardPrefabSpectacleArenaPack;

	public GameObject IapCardPrefabObdeliaSmall;
	public GameObject IapCardPrefabObdeliaLarge;
	public GameObject IapCardPrefabObdeliaGolden;
	public GameObject IapCardPrefabObdeliaMega2;
	public GameObject IapCardPrefabObdeliaExtra;
	public GameObject IapCardPrefabObdeliaLevel;

	[SerializeField] GameObject IapCardPrefabSnowballFight;
	[SerializeField] GameObject IapCardPrefabStayFrosty;
	[SerializeField] GameObject IapCardPrefabTheRevolution;
	[SerializeField] GameObject IapCardPrefabDinoPack;
	[SerializeField] GameObject IapCardPrefabRobotsPack;
	[SerializeField] GameObject IapCardPrefabWarfarePack;
	[SerializeField] GameObject IapCardPrefabGuardiansPack;
	[SerializeField] GameObject IapCardPrefabDragonsPack;
	[SerializeField] GameObject IapCardPrefabFireworksPack;
	[SerializeField] GameObject IapCardPrefabSummerSoccer2018Pack;


	GameObject FacebookButton;
	public GameObject NormalDividerPrefab;
	

	/// <summary>
	/// Section headers from the latest build. DidEnterMenu reads their active state to choose a
	/// scroll target, and OnDisable and Refresh destroy them with the cards.
	/// </summary>
	GameObject _coinDivider;
	GameObject _contentDivider;
	GameObject _HWdivider;
	GameObject _SpecialOfferDivider;
	GameObject _ticketsDivider;
	


	/// <summary>
	/// Minimum gap in seconds between handled clicks, measured against Time.time in OnButtonClick.
	/// </summary>
	float _buttonCooldown = 1f;
	float _lastButtonClickTime = 0;
	/// <summary>
	/// Section to scroll to on entry, copied from GameManager.CurrentIapTarget in OnEnable and
	/// matched against the cases in DidEnterMenu.
	/// </summary>
	string CurrentTab = "normal";
	
	/// <summary>
	/// Cards made in the current build, reset in OnEnable; it sets how many spacing gaps go into
	/// the content width.
	/// </summary>
	int buttonCount = 0;

	/// <summary>
	/// Running content width, added to by CreateDivider and MakeButton during one build.
	/// </summary>
	float contentWidth;
	/// <summary>
	/// Set after the first full build; until then Refresh does nothing.
	/// </summary>
	bool _OnEnableCalled = false;

	GameManager gman;
	/// <summary>
	/// Snapshots taken in OnEnable. Cards are built non-interactable when iapInitialized is false,
	/// and DidEnterMenu leaves the screen if either flag is false.
	/// </summary>
	bool iapInitialized;
	bool hasInternet;

	public RectTransform ScrollViewRect;

	public IAPRotationController _rotationController;

	protected override void Awake(){
		base.Awake();
		
	}

	protected override void OnEnable(){
		// These values are read before base.OnEnable, so the build and DidEnterMenu see the state
		// from the moment of enabling.
		gman = GameManager.Instance;
		iapInitialized = gman.IAPManager.IsInitialized();
		hasInternet = gman.HasInternetConnection();

		CurrentTab = gman.CurrentIapTarget;

		base.OnEnable ();


		HorizontalLayoutGroup _contentLayout = scrollViewContent.GetComponent<HorizontalLayoutGroup>();

		// OnEnable runs on every enable and again from Refresh, so the counters restart before
		// each build.
		buttonCount = 0;
		contentWidth = 0f;

		//Offers
		_SpecialOfferDivider = CreateDivider(NormalDividerPrefab, "offers");
		// If no offer cards were made, the header width plus left padding that CreateDivider added
		// is subtracted again and the header is hidden, so the empty section adds nothing to the
		// width.
		bool isSpecialOfferExists = CreateSpecialOfferTab();
		if (!isSpecialOfferExists)
        {
			contentWidth = contentWidth - (_SpecialOfferDivider.GetComponent<RectTransform>().rect.width + _contentLayout.padding.left);
			_SpecialOfferDivider.SetActive(false);
		}

		//items
		_contentDivider = CreateDivider(NormalDividerPrefab, "items");
		bool isItemsExists = CreateContentTab();
		if (!isItemsExists)
		{
			contentWidth = contentWidth - (_contentDivider.GetComponent<RectTransform>().rect.width + _contentLayout.padding.left);
			_contentDivider.SetActive(false);
		}

		// The obdelia, tickets and coin headers stay active whatever their Create methods
		// return.
		_HWdivider = CreateDivider(NormalDividerPrefab, "obdelia");
		CreateObdeliaTab();

		_ticketsDivider = CreateDivider(NormalDividerPrefab, "tickets");
		CreateEventCurrencyTab ();
		
		_coinDivider = CreateDivider(NormalDividerPrefab, "coins_store");
		CreateCoinTab ();

		// left and right spacing & all spacing between items
		float padding = _contentLayout.padding.left + _contentLayout.padding.right + (_contentLayout.spacing * (buttonCount - 1));
		contentWidth = contentWidth + padding;

		RectTransform _scrollViewContent = scrollViewContent.GetComponent<RectTransform>();

		// Height is fixed at 195, and the content is scaled to 1.1 on top of the computed width.
		_scrollViewContent.sizeDelta = new Vector2(contentWidth, 195);
		_scrollViewContent.localScale = new Vector3(1.1f, 1.1f, 1f);

		RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

		float canvasWidth = canvasRect.rect.width;

		// The viewport is stretched to the parent canvas width and keeps its height.
		ScrollViewRect.sizeDelta = new Vector2(canvasWidth, ScrollViewRect.sizeDelta.y);

		_OnEnableCalled = true;
		// Mark the shop as seen
		SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("NewIAPOffer");
		SingletonBase<PlayerDataManager>.Instance.PlayerData.iapStoreLastVisitDate = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
	}

	/// <summary>
	/// Instantiates a header, appends it as the last child of the content so it comes before the
	/// cards made after it, adds its width plus the layout's left padding to contentWidth, and sets
	/// its label from the localization key.
	/// </summary>
	private GameObject CreateDivider(GameObject dividerPrefab, string dividerTextLocKey)
	{
		GameObject divider = Instantiate(dividerPrefab);
		divider.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
		HorizontalLayoutGroup _contentLayout = scrollViewContent.GetComponent<HorizontalLayoutGroup>();
		contentWidth = contentWidth + (divider.GetComponent<RectTransform>().rect.width + _contentLayout.padding.left);
		Text dividerText = divider.GetComponentInChildren<Text>();
		dividerText.text = LocalizationManager.Instance.GetString(dividerTextLocKey);
		return divider;
	}
	
	/// <summary>
	/// Destroys every built child so the next enable starts from an empty content. The children are
	/// collected into an array first and then destroyed.
	/// </summary>
	protected override void OnDisable()
	{
		
		base.OnDisable();
		Transform[] _children = new Transform[scrollViewContent.childCount];
		for (int i = 0; i < scrollViewContent.childCount; i++)
		{
			_children[i] = scrollViewContent.GetChild(i);
		}

		for (int i = 0; i < _children.Length; i++)
		{
			Destroy(_children[i].gameObject);
		}
	}

	
	/// <summary>
	/// Clears the content the same way OnDisable does, then calls OnEnable to rebuild. That also
	/// runs base.OnEnable again and marks the store as seen again.
	/// </summary>
	public void Refresh ()
	{
		if(!_OnEnableCalled)
			return;

		Transform[] _children = new Transform[scrollViewContent.childCount];
		for (int i = 0; i < scrollViewContent.childCount; i++)
		{
			_children[i] = scrollViewContent.GetChild(i);
		}

		for (int i = 0; i < _children.Length; i++)
		{
			Destroy(_children[i].gameObject);
		}

		OnEnable();
	}
	
	public override void DidEnterMenu ()
	{
		base.DidEnterMenu ();
		
		// These flags come from the snapshot taken in OnEnable; without a connection or
		// initialized purchases, the screen goes back to the previous one.
		if(!hasInternet || !iapInitialized)
		{
			MenuHandlerScript.TransitionToPreviousScreen();
			return;
		}
		
		
		
		GameObject divider = null;

		Debug.Log(CurrentTab);

		// Each named section is chosen only if its header exists and, for the first three, is
		// active. Hidden sections fall through to the coin fallback below.
		switch (CurrentTab)
		{
			case "normal":
				if(_contentDivider != null && _contentDivider.activeSelf)
					divider = _contentDivider;
				break;
			case "special":
				if(_SpecialOfferDivider != null && _SpecialOfferDivider.activeSelf)
					divider = _SpecialOfferDivider;
				break;
			case "obdeliaTab":
				if(_HWdivider != null && _HWdivider.activeSelf)
					divider = _HWdivider;
				break;
			// The coin and ticket headers are never hidden in OnEnable, so they are taken without
			// an active check.
			case "coins":
				divider = _coinDivider;
				break;
			case "tickets":
				divider = _ticketsDivider;
				break;
			// An unrecognized tab value goes to special offers when that section is shown.
			default:
				if (_SpecialOfferDivider.activeSelf)
					divider = _SpecialOfferDivider;
				break;
		}

		// Falls back to the coin header, logging an error if it is missing or inactive.
		if (divider == null)
		{
			if(_coinDivider == null || !_coinDivider.activeSelf)
				Debug.LogError("Coin divider missing!!!");

			divider = _coinDivider;
		}
			

		// Scrolls so the chosen header sits at the left edge of the view.
		SnapTo(divider.transform.GetComponent<RectTransform>());

		AnalyticsController.GenericAnalyticsEvent("MenuEnteredIapShop");
	}


	/// <summary>
	/// Makes one card per special offer from the rotation controller, with no coin icon and no
	/// special coin amount. It returns true only if at least one card was made, which lets OnEnable
	/// hide the header.
	/// </summary>
	bool CreateSpecialOfferTab () {

		bool exists = false;
		List<IAPContentInfo> specialOffers = _rotationController.GetIAPList (IAPTabCategory.SpecialOffer);

		foreach (IAPContentInfo iap in specialOffers) {

			MakeButton (
				iapInitialized,
				iap.IAPSKUString,
				LocalizationManager.Instance.GetString (iap.IAPNameLocalizationKey),
				GameManager.Instance.IAPManager.GetPriceAndCurrency (iap.IAPSKUString),
				iap.IapPicture,
				iap.ButtonPrefab,
				false,
				iap.IapPictureScale,
				-1,
				iap.IAPDescription,
				iap.IAPDescReplacementStrings,
				iap.AltText1,
				iap.AltText2,
				iap.IsBestValue,
				iap.IsMostPopular,
				iap.IsAvailableOnlyToday
			);

			exists = true;
		}

		return exists;
	}
	
	
	
	
	/// <summary>
	/// Same as the offers tab but for the content category; the result controls whether the items
	/// header stays.
	/// </summary>
	bool CreateContentTab () {

		bool exists = false;
		List<IAPContentInfo> contents = _rotationController.GetIAPList (IAPTabCategory.Content);

		foreach (IAPContentInfo iap in contents) {

			MakeButton (
				iapInitialized,
				iap.IAPSKUString,
				LocalizationManager.Instance.GetString (iap.IAPNameLocalizationKey),
				GameManager.Instance.IAPManager.GetPriceAndCurrency (iap.IAPSKUString),
				iap.IapPicture,
				iap.ButtonPrefab,
				false,
				iap.IapPictureScale,
				-1,
				iap.IAPDescription,
				iap.IAPDescReplacementStrings,
				iap.AltText1,
				iap.AltText2,
				iap.IsBestValue,
				iap.IsMostPopular,
				iap.IsAvailableOnlyToday
			);

			exists = true;
		}

		return exists;
	}


	/// <summary>
	/// Coin packs show the coin icon. Unlike the offers and items tabs, this starts with exists set
	/// to true.
	/// </summary>
	bool CreateCoinTab () {

		bool exists = true;
		List<IAPContentInfo> coins = _rotationController.GetIAPList (IAPTabCategory.Coins);

		foreach (IAPContentInfo iap in coins) {

			MakeButton(
				iapInitialized,
				iap.IAPSKUString,
				LocalizationManager.Instance.GetString (iap.IAPNameLocalizationKey),
				GameManager.Instance.IAPManager.GetPriceAndCurrency (iap.IAPSKUString),
				iap.IapPicture,
				iap.ButtonPrefab,
				true,
				iap.IapPictureScale,
				-1,
				iap.IAPDescription,
				iap.IAPDescReplacementStrings,
				iap.AltText1,
				iap.AltText2,
				iap.IsBestValue,
				iap.IsMostPopular,
				iap.IsAvailableOnlyToday
			);

			exists = true;
		}

		return exists;
	}
	
	/// <summary>
	/// Ticket cards are built like coin packs, with the coin icon shown.
	/// </summary>
	bool CreateEventCurrencyTab () {

		bool exists = true;
		List<IAPContentInfo> tickets = _rotationController.GetIAPList (IAPTabCategory.EventCurrency);

		foreach (IAPContentInfo iap in tickets) {

			MakeButton(
				iapInitialized,
				iap.IAPSKUString,
				LocalizationManager.Instance.GetString (iap.IAPNameLocalizationKey),
				GameManager.Instance.IAPManager.GetPriceAndCurrency (iap.IAPSKUString),
				iap.IapPicture,
				iap.ButtonPrefab,
				true,
				iap.IapPictureScale,
				-1,
				iap.IAPDescription,
				iap.IAPDescReplacementStrings,
				iap.AltText1,
				iap.AltText2,
				iap.IsBestValue,
				iap.IsMostPopular,
				iap.IsAvailableOnlyToday
			);

			exists = true;
		}

		return exists;
	}

	/// <summary>
	/// Obdelia cards are also built with the coin icon shown.
	/// </summary>
	bool CreateObdeliaTab () {

		bool exists = true;

		List<IAPContentInfo> HWiaps = _rotationController.GetIAPList (IAPTabCategory.ObdeLia);

		foreach (IAPContentInfo iap in HWiaps) {

			MakeButton(
				iapInitialized,
				iap.IAPSKUString,
				LocalizationManager.Instance.GetString (iap.IAPNameLocalizationKey),
				GameManager.Instance.IAPManager.GetPriceAndCurrency (iap.IAPSKUString),
				iap.IapPicture,
				iap.ButtonPrefab,
				true,
				iap.IapPictureScale,
				-1,
				iap.IAPDescription,
				iap.IAPDescReplacementStrings,
				iap.AltText1,
				iap.AltText2,
				iap.IsBestValue,
				iap.IsMostPopular,
				iap.IsAvailableOnlyToday
			);

			exists = true;
		}
		

		return exists;
	}


	/// <summary>
	/// Requests a rewarded ad of the coin reward type, tagged with this screen's label and the
	/// value 50.
	/// </summary>
	public void WatchAdClicked()
	{
		SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "IAP Menu", 50);
	}


	/// <summary>
	/// Opens the social page, through the installed app when the package check succeeds and
	/// otherwise in the browser. The coin reward is granted only the first time.
	/// </summary>
	public void LikeOnFBClicked()
	{
		if(Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
		{
			Application.OpenURL("fb://page/100000000000001");
			
		} else {
			Application.OpenURL("http://www.facebook.com/ExampleRacingGame");
			
		}
		
		GameManager man = GameManager.Instance;
		
		// The page opens on every click, but after the flag is set the method returns here without
		// more coins.
		if(SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed == true)
			return;
		
		SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(Utils.GlobalConstants.FBLikeRewardAmount, CoinSinkOrSource.FacebookLike);
		// Saving right away stores the reclaimed flag and the added coins together.
		SingletonBase<PlayerDataManager>.Instance.SaveGame();

		man.PlayFlyingCoins (Utils.GlobalConstants.FBLikeRewardAmount, true);

		Debug.Log("Facebook like complete.");
	}
	

	/// <summary>
	/// Handles a click on any card. Clicks inside the cooldown are ignored, a few SKUs get special
	/// handling, and every other SKU goes straight to a purchase.
	/// </summary>
	public void OnButtonClick (string sku)
	{
		
		// This is set before the cooldown check, so it is set even for ignored clicks.
		IAPManager.PurchaseEventActive = true;
		float _now = Time.time;
		
		// Example: a click at 10.0 s is handled, one at 10.6 s is ignored (gap 0.6), and one at
		// 11.2 s is handled (gap 1.2 > 1).
		if (_now - _lastButtonClickTime > _buttonCooldown) {
			Debug.Log ("Clicked " + sku);
			_lastButtonClickTime = _now;
			switch (sku) {
			// Instead of buying at once, this SKU shows a confirmation popup. del1 only closes it,
			// and del2 logs analytics, starts the purchase and closes it.
			case "sku_golden_helmet":
				Popup popup = MenuHandlerScript.GetPopup (Popups.Iap);
				string goldenHelmetSKU = "sku_golden_helmet";
				
				Popup.BtnDelegate del1 = () => {
					
					popup.Hide ();
				};
				
				Popup.BtnDelegate del2 = () => {
					List<KeyValuePair<string, object>> customParams = new List<KeyValuePair<string, object>>
					{
						new KeyValuePair<string, object>("sku", goldenHelmetSKU),
						new KeyValuePair<string, object>("coin_amount_for_pack", "0")
					};
					
					AnalyticsController.GenericAnalyticsEvent("IapShopPurchaseClicked", customParams);
					GameManager.Instance.IAPManager.BuyItem(goldenHelmetSKU);
					
					popup.Hide ();
				};
				
				Vector2 spriteScale = new Vector2 (3f, 3f);

				string price = SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(goldenHelmetSKU);

				popup.Init(LocalizationManager.Instance.GetString(StaticDataObjects.GetLocalizationKeyForItem(ItemType.Helmet, 999)), LocalizationManager.Instance.GetString("golden_helmet_description"), price,
				           string.Empty, string.Empty, SingletonBase<AssetManager>.Instance.GetSprite("helmet999Blue"), spriteScale, del1, del2);

				AnalyticsController.GenericAnalyticsEvent("GoldenHelmetIapPopupShown");

				MenuHandlerScript.ShowPopup (popup, false, false);
				break;
			case "sku_watchAdButton":
				WatchAdClicked();
				break;
			case "sku_facebookButton":
				LikeOnFBClicked();
				// After the reward, the whole shop is rebuilt so the cards match the new player
				// state.
				Refresh();
				break;
			default:
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(sku);
				break;
			}
		}
		
		
	}
	
	int obdeLiaButtonCount = 0;
	int btnCountBeforeFestiveButtons = 0;
	
	/// <summary>
	/// Instantiates a card prefab and fills it in, wires its click to OnButtonClick with this SKU,
	/// appends it to the content and adds its width to the running total.
	/// </summary>
	GameObject MakeButton (bool interactable, string sku, string description, string btnText, Sprite iapPicture, GameObject buttonPrefab,
	                       bool showCoin, Vector2 iapPictureScale = default(Vector2), int specialCoinAmount = -1, string longDescription = "", string[] longDescReplacementStrings = null,
	                       string altText1 = "", string altText2 = "", bool isBestValue = false, bool isMostPopular = false, bool isOnlyToday = false)
	{
		// A zero vector is treated as "no scale given" and replaced by 1.3 on both axes.
		if (iapPictureScale.Equals(default(Vector2)))
		{
			iapPictureScale = new Vector2(1.3f, 1.3f);
		}

		GameObject buttonInstance = Instantiate(buttonPrefab);

		IAPCard card = buttonInstance.GetComponent<IAPCard>();

		// When purchases are not initialized, the card can't be clicked, and its button image is
		// tinted white.
		if (!interactable)
		{
			card.GetButton().interactable = false;
			card.GetButton().GetComponent<Image>().color = Color.white;
		}

		card.SetCoinAmount(description, showCoin);
		// The lambda captures this card's sku, so each card reports its own SKU.
		card.GetButton().onClick.AddListener(() => { OnButtonClick(sku); });
		card.SetButtonText(btnText);

		if (iapPicture != null)
		{
			card.SetPicture(iapPicture, iapPictureScale);
		}
		card.ToggleCoinImage(showCoin);

		// -1 means no special coin amount.
		if (specialCoinAmount != -1) {
			card.SetSpecialCoinAmount(specialCoinAmount);
		}

		// Only prefabs that carry IAPCardComplex get the long description, alternative texts and
		// second picture setup.
		if (buttonInstance.GetComponent<IAPCardComplex>()) {
			IAPCardComplex cardComplex = buttonInstance.GetComponent<IAPCardComplex>();
			cardComplex.SetDescription(longDescription, longDescReplacementStrings);
			cardComplex.SetAlternativeText1(altText1);
			cardComplex.SetAlternativeText2(altText2);

			if (iapPicture != null) {
				cardComplex.SetPicture(buttonInstance.GetComponent<RectTransform>(), iapPicture);
			}
		}

		// Parenting with worldPositionStays false keeps the prefab's local layout. Appending keeps
		// cards in build order after their header.
		buttonInstance.GetComponent<RectTransform>().SetParent(scrollViewContent, false);

		buttonCount++;
		// Cards add their sizeDelta.x, while headers add rect.width plus padding.
		contentWidth = contentWidth + card.GetComponent<RectTransform>().sizeDelta.x;


		if (isBestValue)
			card.SetBestValueRibbonActive();

		if (isMostPopular)
			card.SetMostPopularRibbonActive();

		if (isOnlyToday)
			card.SetOnlyTodayRibbonActive();

		return buttonInstance;
	}
	

	/// <summary>
	/// Steps the scroll position 0.03 per frame toward pos, which must lie in 0 to 1. It stops on
	/// reaching or passing pos, or when the position was changed by something else between frames.
	/// </summary>
	IEnumerator ScrollToRelativePos (float pos) {

		if (pos < 0f || pos > 1f) {
			yield break;
		}
		
		// Waits one frame before reading the ScrollRect.
		yield return null;

		ScrollRect scroller = scrollViewContent.parent.GetComponent<ScrollRect>();
		
		float step = 0.03f;
		if (scroller.horizontalNormalizedPosition > pos) {

			step = -0.03f;
		}

		float previousPos = -1;
		while (true) {

			// If the value read now differs from what was written last frame, something else has
			// moved the scroll, so the coroutine ends.
			if (previousPos != -1 && previousPos != scroller.horizontalNormalizedPosition) {
				yield break;
			}

			scroller.horizontalNormalizedPosition += step;
			previousPos = scroller.horizontalNormalizedPosition;

			// Example: going from 0.1 toward 0.2, the position becomes 0.13, 0.16, 0.19 and then
			// 0.22, and it stops after overshooting to 0.22.
			if (step > 0 && scroller.horizontalNormalizedPosition >= pos) {

				yield break;
			}
			if (step < 0 && scroller.horizontalNormalizedPosition <= pos) {

				yield break;
			}

			yield return null;
		}
	}





	/// <summary>
	/// Both are looked up on first use in SnapTo.
	/// </summary>
	protected ScrollRect _scrollRect;
	protected RectTransform _contentPanel;


	
	/// <summary>
	/// Computes the content anchoredPosition that brings target to the content's own origin, then
	/// starts a smooth move there. Any move already running is replaced.
	/// </summary>
	public void SnapTo(RectTransform target)
	{
		if(_scrollRect == null)
			_scrollRect = GetComponentInChildren<ScrollRect>();

		if(_contentPanel == null)
			_contentPanel = scrollViewContent;
		
		// Forces the layout to update, so the newly built children have real positions before they
		// are measured.
		Canvas.ForceUpdateCanvases();

		// Both points are taken in the scroll rect's local space. Content position minus target
		// position is the offset that moves the target to where the content origin was.
		Vector2 _targetPosition = (Vector2)_scrollRect.transform.InverseTransformPoint(_contentPanel.position)
			- (Vector2)_scrollRect.transform.InverseTransformPoint(target.position);

		CanvasScaler p = GetComponentInParent<CanvasScaler>();
		
		//this is only to fix an edgecase! It only cuts off the first item's edge
		_targetPosition -= new Vector2(-20, 0);
		
		if(_transitionRoutine != null)
			StopCoroutine(_transitionRoutine);

		_transitionRoutine = SmoothTransition(_targetPosition);
		StartCoroutine(_transitionRoutine);
	}

	/// <summary>
	/// Handle to the running snap coroutine, kept so it can be stopped.
	/// </summary>
	IEnumerator _transitionRoutine;
	/// <summary>
	/// Damps the content position toward the target each frame, taking about 0.05 s and capped at
	/// 3500 units per second. It ends once x is within 1 unit, and y is not checked, or when the
	/// position was changed by something else between frames.
	/// </summary>
	IEnumerator SmoothTransition(Vector2 targetPosition)
	{
		bool done = false;
		var speed = Vector2.zero;
		Vector2 writtenPosition = _contentPanel.anchoredPosition;
		
		while(!done)
		{
			if(_contentPanel.anchoredPosition != writtenPosition)
				yield break;
			_contentPanel.anchoredPosition = Vector2.SmoothDamp(_contentPanel.anchoredPosition, targetPosition, ref speed, .05f, 3500, Time.deltaTime);
			writtenPosition = _contentPanel.anchoredPosition;
			if(FastApproximately(_contentPanel.anchoredPosition.x, targetPosition.x, 1f))
				done = true;
			yield return null;
		}
	}

	/// <summary>
	/// Absolute difference within the threshold; for example, 10.4 and 11 differ by 0.6, which is
	/// within 1.
	/// </summary>
	bool FastApproximately(float a, float b, float threshold)
	{
		return ((a < b) ? b - a : a - b) <= threshold;
	}
	
	/// <summary>
	/// Stops the snap animation so it no longer overrides the content position.
	/// </summary>
	public void StopScrolView()
	{
		if(_transitionRoutine != null)
			StopCoroutine(_transitionRoutine);
	}
}

/// <summary>
/// Overrides the base pointer-down without calling it. It finds the nearest IAPShopMenu up the
/// hierarchy and stops its snap, so a touch takes over from the automatic scroll.
/// </summary>
public class IAPShopScrollViewTouchDetector : ScrollViewTouchDetector
{
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.GetComponentInParent<IAPShopMenu>().StopScrolView();
	}
}
