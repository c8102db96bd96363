/*
 * Shows one content item in a modal dialog and runs its crafting flow. Setting ContentInfo redraws
 * the frame, text colours, thumbnail, price and unlock terms, and the same Refresh reruns whenever
 * GameManager reports a player data change. The purchase button only checks the balance, marks the
 * item as crafted and plays the crafting animation. The bolts are spent and purchase listeners
 * told later, when HideDialog runs with the crafted flag set. The owning manager drives the
 * scale-in and scale-out coroutines and can read IsAnimating, while three events report purchase,
 * hide and go-to-store to subscribers.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class InventoryDialog : MonoBehaviour {
	public delegate void DoOnInventoryDialogEvent();
	/// <summary>
	/// Each event starts with an empty handler, so raising it works with no subscribers, and
	/// outside code can only add or remove its own handlers.
	/// </summary>
	public event DoOnInventoryDialogEvent OnInventoryDialogPurchaseEvent = delegate { return; };
	public event DoOnInventoryDialogEvent OnInventoryDialogHideEvent = delegate { return; };
	public event DoOnInventoryDialogEvent OnInventoryDialogHideAnGoToStoreEvent = delegate { return; };
	[Header( "Animation Variables" )]
	public AnimationCurve scaleEasingCurve;
	public float scaleEasingSpeed;
	
	[Header( "Dialog components" )]
	public Text rarityLabel;
	public ThumbBehaviour itemThumb;
	public RarityFrameBehaviour itemRarityFrame;
	public Text itemName;
	public Text descriptionText;
	public Text statsText;
	public Button closeButton;
	public Button storeButton;
	public Button purchaseButton;
	public Button confirmButton;

	/// <summary>
	/// There are two effect sets. PurchaseAnimation and boltRain use the hot-bolt set below when
	/// IsObdeLiaItem is true for the item's rarity, and this default set otherwise.
	/// </summary>
	[Header ( "default crafting effects" )]
	public GameObject craftBoltParticles;
	public ParticleSystem craftFog;
	public ParticleSystem craftBoltFog;
	public ParticleSystem craftBoltSeparates;

	
	[Header ( "obdelia crafting effects" )]
	[SerializeField] GameObject obdeLiaCraftBoltParticles;
	[SerializeField] ParticleSystem obdeLiaCraftFog;
	[SerializeField] ParticleSystem obdeLiaCraftBoltFog;
	[SerializeField] ParticleSystem obdeLiaCraftBoltSeparates;

	[Header ( "crafting effects, generic shines" )]
	public ParticleSystem itemSparkle;
	public ParticleSystem craftFinishedExplosion;
	/// <summary>
	/// Refresh points boltImage at hotBoltSprite or boltSprite to match the currency the shown
	/// price is in.
	/// </summary>
	public Image boltImage;
	public Sprite boltSprite;
	public Sprite hotBoltSprite;
	
	/// <summary>
	/// Refresh applies every entry whose rarity matches the item, so a duplicated rarity ends with
	/// the later entry's colours, and a rarity with no entry keeps the previous colours.
	/// </summary>
	[Header( "Rarity text styles" )]
	[SerializeField]InventoryDialogRarityColors[] textColors;
	
	Transform	 	 _transform;
	ContentInfoScriptable _info;
	InventoryDialogManager _dialogManager;
	/// <summary>
	/// Set when a craft passes the balance check. HideDialog reads it to commit the purchase, and
	/// OnEnable clears it so each opening starts with no pending craft.
	/// </summary>
	bool _itemCrafted = false;
	
	[System.Serializable]
	struct InventoryDialogRarityColors
	{
		public Rarity rarity;
		public Color textColor;
		public Color strokeColor;
	}

	#region Properties

	public ContentInfoScriptable ContentInfo
	{
		get{ return _info; }
		// Assigning an item redraws the dialog at once. Assigning null leaves the previous
		// contents on screen, because Refresh returns early.
		set
		{
			_info = value;
			Refresh();
		}
	}
	
	public bool IsActive
	{
		get{ return gameObject.activeInHierarchy; }
		set{ gameObject.SetActive( value ); }
	}
	
	/// <summary>
	/// Set at the start of ScaleAnimationRoutine and PurchaseAnimation and cleared at their end.
	/// </summary>
	public bool IsAnimating;
	#endregion

	#region Functions
	
	/// <summary>
	/// Wires the four buttons and hides all of them but close. The purchase or store button appears
	/// later only through ScaleAnimationRoutine, and confirm only at the end of PurchaseAnimation.
	/// HideDialog relies on the dialog manager found among the parents here.
	/// </summary>
	void Start()
	{
		_transform = transform;
		closeButton.onClick.AddListener( ()=>{ HideDialog(); } );
		purchaseButton.onClick.AddListener( ()=>{ PurchaseContentItemWithBolts(); } );
		confirmButton.onClick.AddListener( ()=>{ HideDialog(); } );
		storeButton.onClick.AddListener( ()=>{ StoreMethod(); } );
		confirmButton.gameObject.SetActive (false);
		purchaseButton.gameObject.SetActive (false);
		storeButton.gameObject.SetActive(false);
		SubscribeToPlayerDataChange( true );

		_dialogManager = GetComponentInParent<InventoryDialogManager>();
	}

	void OnEnable()
	{
		_itemCrafted = false;
	}

	void OnDestroy()
	{
		SubscribeToPlayerDataChange( false );
	}
	
	/// <summary>
	/// Refresh is always removed first, so subscribing twice never registers it twice, and passing
	/// false just leaves it removed. Without a GameManager instance nothing changes.
	/// </summary>
	void SubscribeToPlayerDataChange( bool subscribe )
	{
		GameManager gameManager = GameManager.Instance;
		if( gameManager != null )
		{
			gameManager.OnPlayerDataChange -= Refresh;
			if( subscribe )
			{
				gameManager.OnPlayerDataChange += Refresh;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the view from _info and the player's current state. It sets the frame and text
	/// colours from the rarity, fills in the name and rarity label, then shows either a plain view
	/// for an owned item or the unlock terms for a missing one, and finally scales the thumbnail by
	/// item type.
	/// </summary>
	void Refresh()
	{
		if( _info == null )
		{
			return;
		}

		// The frame follows GameManager's content test, while the pricing below is chosen by the
		// rarity value alone.
		if (SingletonBase<GameManager>.Instance.IsObdeLiaContent(_info, _info.ItemType))
		{
			itemRarityFrame.SwitchObdeLiaRarity();
		}
		else
		{
			itemRarityFrame.Rarity = _info.Rarity;
		}

		for (int i = 0; i < textColors.Length; i++)
		{
			InventoryDialogRarityColors dialogRarityColors = textColors[i];
			if(dialogRarityColors.rarity == _info.Rarity)
			{
				rarityLabel.color = dialogRarityColors.textColor;
				rarityLabel.GetComponent<Outline>().effectColor = dialogRarityColors.strokeColor;
				statsText.color = dialogRarityColors.textColor;
				statsText.GetComponent<Outline>().effectColor = dialogRarityColors.strokeColor;
			}
		}

        itemName.text	= SingletonBase<LocalizationManager>.Instance.GetString( _info.LocalizationKey );
        rarityLabel.text = HelperMethods.GetRarityString (_info.Rarity);

        // Owned items show only the name and thumbnail, with description and stats blanked.
        if ( SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(_info.ItemType, _info.ID) )
		{
            itemThumb.ThumbImage = SingletonBase<ResourceManagerMono>.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
			descriptionText.text = string.Empty;
			statsText.text = string.Empty;
		}
		else
		{
			itemName.text	= SingletonBase<LocalizationManager>.Instance.GetString( _info.LocalizationKey );
			itemThumb.ThumbImage = SingletonBase<ResourceManagerMono>.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
			descriptionText.text	= SingletonBase<LocalizationManager>.Instance.GetString( "unlock" );

			// Achievement items show the localized condition that unlocks them instead of a price.
			if ( _info.Rarity == Rarity.Achievement )
			{
					descriptionText.gameObject.SetActive(true);
					descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetString("how_to_get");
					statsText.text = StaticDataObjects.GetAchievementConditionForItem(_info.ItemType, _info.ID).GetLocalizedDescription();
			}
            else if (_info.Rarity == Rarity.IAP)
            {
				// Among IAP items, ID 999 keeps the plain unlock text and gets the store button
				// during scale-in. Any other IAP item is labelled as event-only.
				if ( _info.ID == 999 )
				{
					{
						descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetString("unlock");
						statsText.text = string.Empty;
					}
                }
                else
                {
                    descriptionText.gameObject.SetActive(true);
                    descriptionText.text = string.Empty;
                    statsText.text = SingletonBase<LocalizationManager>.Instance.GetString("only_available_during_events");
                }
			}
            else if (_info.Rarity == Rarity.CommonObdelia || _info.Rarity == Rarity.RareObdelia ||_info.Rarity == Rarity.EpicObdelia||_info.Rarity == Rarity.LegendaryObdelia)
            {
                // The four rarities matched by IsObdeLiaItem are priced in hot bolts. The label
                // shows the price, and the button state shows whether the balance covers it.
                // PurchaseContentItemWithBolts repeats the balance check itself.
                purchaseButton.GetComponentInChildren<Text>(true).text = RewardValues.GetRarityHotBoltPrice(_info.Rarity, _info.Theme) .ToString();

                if (SingletonBase<PlayerDataManager>.Instance.PlayerHasEnoughHotBolts(RewardValues.GetRarityHotBoltPrice(_info.Rarity, _info.Theme)))
                {
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.Available);
                }
                else
                {
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.NotAvailable);
                }
                statsText.text = string.Empty;
                boltImage.sprite = hotBoltSprite;
            }
            else
			{
                // Every other rarity follows the same pattern with regular bolts.
                purchaseButton.GetComponentInChildren<Text>(true).text = RewardValues.GetRarityBoltPrice(_info.Rarity, _info.Theme).ToString();
                if (SingletonBase<PlayerDataManager>.Instance.PlayerHasEnoughBolts(RewardValues.GetRarityBoltPrice(_info.Rarity, _info.Theme)))
                {
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.Available);
                }
                else
                {
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.NotAvailable);
                }
                statsText.text = string.Empty;
                boltImage.sprite = boltSprite;
			}
		}

		// Cars, helmets and levels get fixed thumbnail scales, and other item types keep whatever
		// scale the thumbnail already had.
		switch(_info.ItemType)
        {
        case Utils.ItemType.Car:
            itemThumb.SetThumbImageSize(new Vector2(1.15f,1.15f));
            break;
        case Utils.ItemType.Helmet:
            itemThumb.SetThumbImageSize(new Vector2(3f,3f));
            break;
        case Utils.ItemType.Level:
            itemThumb.SetThumbImageSize(new Vector2(0.8f,0.8f));
            break;
        }
	}

    /// <summary>
    /// Called by the purchase button. It only checks that the balance covers the item and spends
    /// nothing. On success it sets _itemCrafted, advances a CraftVehicle tutorial step and plays
    /// the crafting animation. On a shortfall it opens the hot-bolt shop popup or a
    /// not-enough-bolts notice, with the missing bolts sound.
    /// </summary>
    public void PurchaseContentItemWithBolts()
    {
        if (_info.Rarity == Rarity.IAP)
        {
        }
        else if (_info.Rarity == Rarity.CommonObdelia || _info.Rarity == Rarity.RareObdelia ||_info.Rarity == Rarity.EpicObdelia||_info.Rarity == Rarity.LegendaryObdelia)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerHasEnoughHotBoltsForContentItem(_info.ItemType, _info.ID))
            {
                Debug.Log("purchased item");
                _itemCrafted = true;

                if(TutorialSteps.CurrentStep is CraftVehicle)
                {
                    TutorialSteps.CurrentStep.NextPhase();
                }
                StartCoroutine(PurchaseAnimation());
            }
            else
            {
                Debug.Log("not purchased item");
                ShowBuyHotBoltsPopup();
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("missing bolts garage");
            }
        }
        else
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerHasEnoughBoltsForContentItem(_info.ItemType, _info.ID))
            {
                Debug.Log("purchased item");
                _itemCrafted = true;

                if(TutorialSteps.CurrentStep is CraftVehicle)
                {
                    TutorialSteps.CurrentStep.NextPhase();
                }
                StartCoroutine(PurchaseAnimation());
            }
            else
            {
  				Debug.Log("not purchased item");
                MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
                Popup popup = menuHandler.GetPopup(Utils.Popups.NoBoltsPopup);
                popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("not_enough_bolts"), SingletonBase<LocalizationManager>.Instance.GetString("receive_bolts_from_prize_machine"), string.Empty, string.Empty, string.Empty, null, new Vector2(), new Popup.BtnDelegate(() => { popup.Hide(); }));
                menuHandler.ShowPopup(popup);
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("missing bolts garage");
            }
        }

    }

    /// <summary>
    /// Fills the popup with each pack's hot-bolt amount and localized price, looked up by SKU from
    /// the IAP manager, plus a "+75%" label. Each buy callback sets IAPManager.PurchaseEventActive
    /// before starting the purchase for its pack, then hides the popup.
    /// </summary>
    public void ShowBuyHotBoltsPopup()
    {
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandler.GetPopup(Utils.Popups.buyHotBoltsPopup);

        string hotBoltsMiniPackSKU = "sku_small_hot_bolts_pack";
        string hotBoltsMegaSalePackSKU = "sku_large_hot_bolts_pack";

        popup.Init("" +  SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(hotBoltsMiniPackSKU).HotBoltAmount,
            "" + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(hotBoltsMegaSalePackSKU).HotBoltAmount,
                                  SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(hotBoltsMiniPackSKU),
                                  SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(hotBoltsMegaSalePackSKU),
                                  SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_percent_more",new string[]{"+75%"}),
                                  null, new Vector2(), new Popup.BtnDelegate(() => { 
                
				IAPManager.PurchaseEventActive = true;
                SingletonBase<GameManager>.Instance.IAPManager.BuyItem(hotBoltsMiniPackSKU);
                popup.Hide(); }), new Popup.BtnDelegate(() => { 
                IAPManager.PurchaseEventActive = true;
                SingletonBase<GameManager>.Instance.IAPManager.BuyItem(hotBoltsMegaSalePackSKU);
                popup.Hide(); }));
        // Sent every time the popup is shown, whether or not the player buys.
        AnalyticsController.GenericAnalyticsEvent("PopupHotTicketShown");
        menuHandler.ShowPopup(popup,false,false);
    }
	public void StoreMethod()
	{
		NotifyInventoryDialogHideAndGoToStoreEvent();
	}
	/// <summary>
	/// Does nothing when the manager refuses to hide. Otherwise it adjusts a CraftVehicle tutorial
	/// step: phase 3 steps back two phases and phase 4 steps forward one. If a craft is pending, it
	/// spends bolts or hot bolts through PlayerDataManager, and on success it raises the purchase
	/// event before the hide event.
	/// </summary>
	public void HideDialog()
	{
        if (_dialogManager.CanHideDialog())
        {
            Debug.LogWarning("Hiding InventoryDialog");
			if(TutorialSteps.CurrentStep is CraftVehicle)
			{
				if(TutorialSteps.CurrentStep.GetPhase() == 3)
				{
					TutorialSteps.CurrentStep.PreviousPhase();
					TutorialSteps.CurrentStep.PreviousPhase();
				}
				else if(TutorialSteps.CurrentStep.GetPhase() == 4)
				{
					TutorialSteps.CurrentStep.NextPhase();
				}
			}

            if (_itemCrafted)
            {
                // The currency is chosen again from the rarity, matching the check made in
                // PurchaseContentItemWithBolts.
                if (IsObdeLiaItem(_info.Rarity))
                {
                    if (SingletonBase<PlayerDataManager>.Instance.PurchaseContentItemWithHotBolts(_info.ItemType, _info.ID))
                    {
                        ItemPurchased();
                    }
                }
                else
                {
                    if (SingletonBase<PlayerDataManager>.Instance.PurchaseContentItemWithBolts(_info.ItemType, _info.ID))
                    {
                        ItemPurchased();
                    }
                }
            }
            NotifyInventoryDialogHideEvent();
        }
	}

    /// <summary>
    /// Tells purchase listeners first, then recomputes the player level and broadcasts a player
    /// data change through GameManager.
    /// </summary>
    void ItemPurchased(){
        NotifyInventoryDialogPurchaseEvent();
        Debug.LogWarning("Item was crafted, giving item");
        SingletonBase<GameManager>.Instance.RefreshPlayerLevel();
        SingletonBase<GameManager>.Instance.NotifyPlayerDataChange();
    }


    void NotifyInventoryDialogPurchaseEvent()
	{
		if( OnInventoryDialogPurchaseEvent != null )
		{
			OnInventoryDialogPurchaseEvent();
		}
	}

	void NotifyInventoryDialogHideEvent()
	{
		if( OnInventoryDialogHideEvent != null )
		{
			OnInventoryDialogHideEvent();
		}
	}
	void NotifyInventoryDialogHideAndGoToStoreEvent()
	{
		if( OnInventoryDialogHideAnGoToStoreEvent != null )
		{
			OnInventoryDialogHideAnGoToStoreEvent();
		}
	}

	/// <summary>
	/// Both return a fresh routine for the caller to run. The +1 or -1 argument selects the
	/// direction.
	/// </summary>
	public IEnumerator GetScaleInAnimation()
	{
		return ScaleAnimationRoutine( 1 );
	}
	
	public IEnumerator GetScaleOutAnimation()
	{
		return ScaleAnimationRoutine( -1 );
	}

	/// <summary>
	/// Scaling in shows the dialog first. Then, for an item the player lacks, it shows the purchase
	/// button for any rarity but Achievement and IAP, or the store button for IAP with ID 999.
	/// Scaling out hides whichever of the confirm, purchase and store buttons are active, one after
	/// another, and then the dialog. Yielding an IEnumerator directly runs it inline inside this
	/// coroutine.
	/// </summary>
	IEnumerator ScaleAnimationRoutine( int direction )
	{
		IsAnimating = true;
		if( direction > 0 ) {
            yield return GetComponent<ScaleAnimationEffect> ().GetScaleInAnimation ();
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(_info.ItemType, _info.ID)) {
                if (_info.Rarity != Rarity.Achievement && _info.Rarity != Rarity.IAP) {
					yield return StartCoroutine (purchaseButton.GetComponent<ScaleAnimationEffect> ().GetScaleInAnimation ());
				} else if (_info.Rarity == Rarity.IAP && _info.ID == 999) {
						storeButton.GetComponentInChildren<Text> ().text = SingletonBase<LocalizationManager>.Instance.GetString ("buy_from_shop");
						yield return StartCoroutine (storeButton.GetComponent<ScaleAnimationEffect> ().GetScaleInAnimation ());
				} 
			}
        } else
        {
            if(confirmButton.gameObject.activeInHierarchy){
                yield return StartCoroutine (confirmButton.GetComponent<ScaleAnimationEffect> ().GetScaleOutAnimation(true));
            }
            if (purchaseButton.gameObject.activeInHierarchy) {
                yield return StartCoroutine (purchaseButton.GetComponent<ScaleAnimationEffect> ().GetScaleOutAnimation(true));
            }
            if (storeButton.gameObject.activeInHierarchy) {
                yield return StartCoroutine (storeButton.GetComponent<ScaleAnimationEffect> ().GetScaleOutAnimation(true));
            }
            yield return GetComponent<ScaleAnimationEffect> ().GetScaleOutAnimation (true);
        }
		IsAnimating = false;
	}
    /// <summary>
    /// The purchase button scales out first. Then the bolt rain, rain sound, fog and burst effects
    /// start together while the thumbnail animation is awaited. Afterwards the description names
    /// the new vehicle, helmet or arena, and the confirm button scales in. Pressing confirm calls
    /// HideDialog, which is where the purchase is committed.
    /// </summary>
    IEnumerator PurchaseAnimation()
    {
        IsAnimating = true;

        yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true));

        StartCoroutine(boltRain());
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Boltrain");
        // The unlock sound plays 1.5 s after the rain starts. Invoke finds the method by name, so
        // renaming playUnlockSound stops it from playing without any error at compile time.
        Invoke("playUnlockSound", 1.5f);
        if (IsObdeLiaItem(_info.Rarity)) {
            obdeLiaCraftBoltFog.Play ();
            obdeLiaCraftFog.Play ();
            obdeLiaCraftBoltSeparates.Play ();
        } else {
            craftBoltFog.Play ();
            craftFog.Play ();
            craftBoltSeparates.Play ();
        }
        craftFinishedExplosion.Play();
        yield return StartCoroutine(itemThumb.GetThumbAnimation());

        string replacementString = string.Empty;
        switch(_info.ItemType) {
        case Utils.ItemType.Car:
            replacementString = SingletonBase<LocalizationManager>.Instance.GetString("vehicle");
            break;
        case Utils.ItemType.Helmet:
            replacementString = SingletonBase<LocalizationManager>.Instance.GetString("helmet");
            break;
        case Utils.ItemType.Level:
            replacementString = SingletonBase<LocalizationManager>.Instance.GetString("arena");
            break;
        default:
            // Item types with no localized word fall back to the literal text Default.
            replacementString = "Default";
            break;
        }

        descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x",new string[]{replacementString}) ;
        itemSparkle.Play();

        yield return StartCoroutine(confirmButton.GetComponent<ScaleAnimationEffect>().GetScaleInAnimation());
        IsAnimating = false;
    }
    void playUnlockSound() {
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Item unlocked");
    }
    bool IsObdeLiaItem(Rarity rarity) {
        return rarity == Rarity.CommonObdelia || rarity == Rarity.RareObdelia || rarity == Rarity.EpicObdelia || rarity == Rarity.LegendaryObdelia;
    }

    /// <summary>
    /// Spawns 11 bolt particle objects at the thumbnail, 0.09 s apart, so the last appears about
    /// 0.9 s after the first. PurchaseAnimation starts this routine and does not wait for it.
    /// </summary>
    IEnumerator boltRain()
    {
        int boltStack = 11;
        while (boltStack > 0)
        {
            ParticleSystem particles = Instantiate( IsObdeLiaItem(_info.Rarity) ? obdeLiaCraftBoltParticles : craftBoltParticles,itemThumb.transform.position,Quaternion.identity).GetComponent<ParticleSystem>();
            particles.transform.parent = _transform;
            // The integer Range excludes its maximum, so each copy gets a whole-degree Z rotation
            // from 0 to 359.
            particles.transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,Random.Range(0,360)));
            particles.transform.localScale = Vector3.one;
            particles.Play();
            boltStack--;
            yield return new WaitForSeconds(0.09f);
        }
    }
    
    #endregion
}
