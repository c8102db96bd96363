/*
 * Shows a slot's craft price in bolts, using the default graphics when the player can afford it
 * and the grayed ones when not. When the item is outside the current theme template it shows a
 * coming-soon label and disabled graphics and turns the button off. Clicking opens the item's info
 * dialog and moves the tutorial on when its current step is CraftVehicle.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionBuyButton : CollectionButton
{
	[Header("Default Button Graphics")]
    public Sprite defaultButtonGraphic;
    public SpriteState defaultButtonStateGraphics;

    [Header("Grayed Button Graphics")]
    public Sprite grayedButtonGraphic;
    public SpriteState grayedButtonStateGraphics;
    /// <summary>
    /// Used only for the theme-limited state.
    /// </summary>
    [SerializeField] private Sprite disabledButtonGraphic;
    [SerializeField] private SpriteState disabledButtonStateGraphics;
    private GameObject boltIcon;
    
    [Header("Unavailable Button")] 
    private string textLocalizationKey = "coming_soon";

    public GameObject BoltIcon
    {
	    get
	    {
		    // Cached lazily as the first Image found under the Content child.
		    if (boltIcon == null)
		    {
			    var buttonContent = transform.Find("Content").gameObject;
			    boltIcon = buttonContent.gameObject.GetComponentInChildren<Image>().gameObject;
		    }

		    return boltIcon;
	    }
    }
    
    public override void InitCollectionButton()
    {
	    base.InitCollectionButton();
	    
	    Debug.Log(gameObject.name + " initialized");
    }

    public override void Refresh()
    {
	    base.Refresh();
	    
	    var slotController = GetComponentInParent<CollectionSlotController>();
	    ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(
		    slotController.itemType, slotController.id);

	    if (info != null)
	    {
		    if (info.IsAllowedInCurrentThemeTemplate())
		    {
			    int boltPrice;
			    // The four Obdelia rarities take their price from the hot-bolt table and every
			    // other rarity from the regular bolt table, both keyed by rarity and theme.
			    if (info.Rarity == Rarity.CommonObdelia ||
			        info.Rarity == Rarity.RareObdelia ||
			        info.Rarity == Rarity.EpicObdelia ||
			        info.Rarity == Rarity.LegendaryObdelia)
			    {
					boltPrice = RewardValues.GetRarityHotBoltPrice(info.Rarity, info.Theme);
			    }
			    else
			    {
				    boltPrice = RewardValues.GetRarityBoltPrice(info.Rarity, info.Theme);
			    }
			    
			    // The price goes into the first Text in this button's hierarchy.
			    GetComponentInChildren<Text>().text = boltPrice.ToString();
			    
			    BoltIcon.SetActive(true);
			    GetComponent<SoundButton>().enabled = true;

			    // Affordability only swaps the sprite and sprite state; this branch does not
			    // change whether the button is enabled.
			    if (SingletonBase<PlayerDataManager>.Instance.PlayerHasEnoughBolts(boltPrice))
			    {
				    GetComponent<Image>().sprite = defaultButtonGraphic;
				    GetComponent<SoundButton>().spriteState = defaultButtonStateGraphics;
			    }
			    else
			    {
				    GetComponent<Image>().sprite = grayedButtonGraphic;
				    GetComponent<SoundButton>().spriteState = grayedButtonStateGraphics;
			    }
		    }
		    else
		    {
				Debug.Log("This item is limited to theme: " + info.exclusiveToThemeTemplate);
			    
				GetComponent<Image>().sprite = disabledButtonGraphic;
			    var buttonController = GetComponent<SoundButton>();
				buttonController.spriteState = disabledButtonStateGraphics;
			    buttonController.enabled = false;

				GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance
				    .GetString(textLocalizationKey);
			    
			    BoltIcon.SetActive(false);
			}
	    }
	    else
	    {
		    Debug.LogError("ERROR! Info is null");
	    }
    }

    /// <summary>
    /// Reads the slot's ContentInfo property instead of the generic lookup, then advances the
    /// tutorial phase only while the current step is CraftVehicle.
    /// </summary>
    public override void OnCollectionButtonOnClick()
    {
	    GetComponentInParent<InventoryScrollView>().DialogManager.ShowContentItemInfoDialog(
		    GetComponentInParent<CollectionSlotController>().ContentInfo, true);
	    
	    if (TutorialSteps.CurrentStep is CraftVehicle)
	    {
		    TutorialSteps.CurrentStep.NextPhase();
	    }
    }
}
