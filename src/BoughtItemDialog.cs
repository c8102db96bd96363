/*
 * Shows a newly obtained item in a dialog. A SetUp overload fills in the title, name and rarity
 * label, plus a glow and frame chosen by rarity. Open then plays either the plain or the duplicate
 * appear animation, with sounds. Close either runs the base close animation or moves the dialog
 * manager's queue on and destroys the object. SetUp must run before Open, because Open reads the
 * bolt flag that SetUp sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using System.Text;

public class BoughtItemDialog : DADialog {

	public Text Title;
	public Text ItemName;
	public Text ItemRarity;
	public Text BoltText;
    public Image DialogImage;
    public GameObject ImagePanel;
	public GameObject InfoPanel;
	public GameObject TitlePanel;
	public GameObject BoltPanel;

	public GameObject BoltParticles;
	public GameObject CoinParticles;

	public ParticleSystem CraftFinishExplosion;
	public Image glow;
	public Image infoPanelFrame;
	public Color legendaryColor;

	public Sprite glowCommon;
	public Sprite glowRare;
	public Sprite glowLegendary;
	public Sprite glowObdelia;

	public Sprite frameCommon;
	public Sprite frameRare;
	public Sprite frameLegendary;
	public Sprite frameObdelia;

	[SerializeField] private Button _button;
	[SerializeField] private Button _collectionButton;

	/// <summary>
	/// Only ever set to true, by SetUp when the bolt reward is positive; Open reads it to choose
	/// the duplicate animation.
	/// </summary>
	bool _boltRewardActive;
	/// <summary>
	/// Chooses how Close works: the base close animation when true, or moving the queue on and
	/// destroying the object when false.
	/// </summary>
	bool _UseCloseAnim;

	public void Awake()
	{
		CoinParticles.SetActive(false);
	}
	
	/// <summary>
	/// Styles the dialog from a content record; ItemRarity, glow and infoPanelFrame are used
	/// without null checks, so they must be assigned.
	/// </summary>
	public void SetUp(string title, ContentInfoScriptable content, Sprite dialogSprite, int boltReward = 0, bool useCloseAnimation = false, bool showCollectionLink = false)
	{
		if(Title != null)
		{
			Title.text = LocalizationManager.Instance.GetString(title);
			Title.color = legendaryColor;
		}

		if(ItemName != null)
		{
			ItemName.text = LocalizationManager.Instance.GetString(content.LocalizationKey);           
		}

		// Only Legendary tints the rarity text. Premium, achievement and boss items reuse the
		// legendary glow and frame, the four Obdelia rarities share one look, and any other
		// rarity is styled as common.
		switch(content.Rarity)
		{
		case Rarity.Common:
			ItemRarity.text = LocalizationManager.Instance.GetString("common_rarity");
			glow.sprite = glowCommon;
			infoPanelFrame.sprite = frameCommon;
			break;
		case Rarity.Rare:
			ItemRarity.text = LocalizationManager.Instance.GetString("rare_rarity");
			glow.sprite = glowRare;
			infoPanelFrame.sprite = frameRare;
			break;
		case Rarity.Legendary:
			ItemRarity.text = LocalizationManager.Instance.GetString("legendary_rarity");
			ItemRarity.color = legendaryColor;
			glow.sprite = glowLegendary;
			infoPanelFrame.sprite = frameLegendary;
			break;
		case Rarity.IAP:
			ItemRarity.text = LocalizationManager.Instance.GetString("premium_rarity");
			glow.sprite = glowLegendary;
			infoPanelFrame.sprite = frameLegendary;
			break;
		case Rarity.Achievement:
			ItemRarity.text = LocalizationManager.Instance.GetString("achievement_rarity");
			glow.sprite = glowLegendary;
			infoPanelFrame.sprite = frameLegendary;
			break;
		case Rarity.Boss:
			ItemRarity.text = LocalizationManager.Instance.GetString("achievement_rarity");
			glow.sprite = glowLegendary;
			infoPanelFrame.sprite = frameLegendary;
			break;
		case Rarity.CommonObdelia:
			SetObdeliaLook();
			break;
		case Rarity.RareObdelia:
			SetObdeliaLook();
			break;
		case Rarity.EpicObdelia:
			SetObdeliaLook();
			break;
		case Rarity.LegendaryObdelia:
			SetObdeliaLook();
			break;
		default:
			ItemRarity.text = LocalizationManager.Instance.GetString("common_rarity");
			glow.sprite = glowCommon;
			infoPanelFrame.sprite = frameCommon;
			break;
		}
        
		if(DialogImage != null)
		{
			DialogImage.sprite = dialogSprite;

			// Scales the sprite by item type: cars 1.4, helmets 2, levels 1.7; other types keep
			// their current scale.
			switch(content.ItemType)
			{
				case ItemType.Car:
					DialogImage.transform.localScale = new Vector3(1.4f, 1.4f, 1);
					break;

				case ItemType.Helmet:
					DialogImage.transform.localScale = new Vector3(2f, 2f, 1);
					break;

				case ItemType.Level:
					DialogImage.transform.localScale = new Vector3(1.7f, 1.7f, 1);
					break;
			}
		}   

		if(BoltText != null && boltReward > 0)
		{
			BoltText.text = boltReward.ToString();
		}

		_UseCloseAnim = useCloseAnimation;

		if(boltReward > 0)
		{
			_boltRewardActive = true;
		}

		if(CoinParticles != null)
		{
			CoinParticles.SetActive(false);
		}
		
		// Pressing the main button closes the dialog through Close below.
		_button.onClick.AddListener(()=>
		{
			Close();
		});

		// The collection button is only switched on when requested; otherwise it keeps whatever
		// state it already had.
		if (showCollectionLink)
		{
			_collectionButton.gameObject.SetActive(true);
			_collectionButton.onClick.AddListener(()=>
			{
				BaseScene.instance.OnClickGoCollection();
			});
		}
	}

	void SetObdeliaLook()
	{
		ItemRarity.text = LocalizationManager.Instance.GetString("obdelia");
		glow.sprite = glowObdelia;
		infoPanelFrame.sprite = frameObdelia;
	}

	/// <summary>
	/// Styles the dialog from plain strings: itemName is shown as given, itemDescription is looked
	/// up as a localization key, and the legendary look is always applied.
	/// </summary>
	public void SetUp(string title, string itemName, string itemDescription, Sprite itemSprite, bool useCloseAnimation = false, bool UseCoinParticles = false, int boltreward = 0)
	{
		if(Title != null)
		{
			Title.text = LocalizationManager.Instance.GetString(title);
			Title.color = legendaryColor;
		}
		
		if(ItemName != null)
		{
			ItemName.text = itemName;
		}

		if(ItemRarity != null)
		{
			ItemRarity.text = LocalizationManager.Instance.GetString(itemDescription);
		}
		
		if(DialogImage != null)
		{
			DialogImage.sprite = itemSprite;
			DialogImage.transform.localScale = new Vector3(1.6f, 1.6f, 1);
		}

		// Coin particles are only switched on here; Awake and the content overload switch them
		// off.
		if(CoinParticles != null && UseCoinParticles == true)
		{
			CoinParticles.SetActive(true);
		}

		if(boltreward > 0) 
		{
			if(BoltText != null)
			{
			BoltText.text = boltreward.ToString();
			}
			_boltRewardActive = true;
		}
		
		ItemRarity.color = legendaryColor;
		glow.sprite = glowLegendary;
		infoPanelFrame.sprite = frameLegendary;

		_UseCloseAnim = useCloseAnimation;

		_button.onClick.AddListener(()=>
		{
			Close();
		});
	}
	
	public override void Open()
	{ 
		base.Open();

		// The duplicate animation needs both a positive bolt reward and an assigned BoltPanel;
		// otherwise the plain appear animation runs.
		if(BoltPanel != null && _boltRewardActive)
		{
			GetComponent<CoroutineController>().RunAnimations("appear_duplicate");
			BoltParticles.SetActive(true);
			BoltParticles.GetComponent<CoroutineAnimation>().RunAnimation();
		}
		else
		{
			GetComponent<CoroutineController>().RunAnimations("appear");
		}

		// The explosion and its extra sound play only when an explosion system is assigned.
		if(CraftFinishExplosion != null)
		{
			CraftFinishExplosion.Play();
			AudioManager.Instance.FXPlayOneShot ("Legendary loot blast v1", 2, 1, 0, true);
		}
		
		AudioManager.Instance.FXPlayOneShot("New Item", true);
	}
	
	public override void Close()
	{
		if(_UseCloseAnim)
		{
			base.Close();
		}
		else
		{
			// Moves the dialog manager on to its next dialog before this one is destroyed.
			if(DADialogManager.Instance != null)
			{   
				DADialogManager.Instance.NextDialog();
			}
			
			Destroy(this.transform.gameObject);
		}
	}
}
