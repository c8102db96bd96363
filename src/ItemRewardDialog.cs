/*
 * Fills a reward popup for a newly obtained item. It shows a localized title and name, an optional
 * description line, and a rarity label with matching glow and frame sprites, then scales the item
 * picture by item type. SetUp must run before the popup is used, because it also stores the
 * close-animation choice and wires the child button to Close. Open plays the "appear" animation
 * and a sound. Close either runs the base close or advances the dialog manager's queue and
 * destroys the object at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemRewardDialog : DADialog
{
    public Text Title;
    public Text ItemName;
    public Text WinCondition;
    public Text ItemRarity;
    public Image DialogImage;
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

    [SerializeField]
    private GameObject blackAreaBehindWinCondition;

    /// <summary>
    /// First Button found under this object during SetUp; it triggers Close.
    /// </summary>
    private Button _button;
    /// <summary>
    /// Set by SetUp; picks which of the two paths Close takes.
    /// </summary>
    private bool _UseCloseAnim = false;

    public void Awake()
    {

    }

    /// <summary>
    /// content must be non-null. ItemRarity, glow and infoPanelFrame are written without null
    /// checks, so they must be assigned, unlike the optional texts and image.
    /// </summary>
    public void SetUp(string title, ContentInfoScriptable content, Sprite dialogSprite, string localizedDescription = "", bool useCloseAnimation = false)
    {
        if (Title != null)
        {
            Title.text = LocalizationManager.Instance.GetString(title);
            // The title takes legendaryColor whatever the item's rarity is.
            Title.color = legendaryColor;
        }

        if (ItemName != null)
        {
            ItemName.text = LocalizationManager.Instance.GetString(content.LocalizationKey);
        }

        if (WinCondition != null)
        {
            // If description is empty, disable WinCondition with background
            if (string.IsNullOrEmpty(localizedDescription))
            {
                WinCondition.gameObject.SetActive(false);
                blackAreaBehindWinCondition.SetActive(false);
            }
            else
            {
                WinCondition.text = localizedDescription;
            }
        }

        // Only Legendary recolors the rarity text. IAP and Achievement reuse the legendary sprites
        // with their own labels, all four Obdelia rarities share one look, and any other rarity
        // falls back to the Common look.
        switch (content.Rarity)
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

        if (DialogImage != null)
        {
            DialogImage.sprite = dialogSprite;

            // Special car cases
            switch(content.ItemType)
            {
                case Utils.ItemType.Car:
                    DialogImage.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
                    break;
                case Utils.ItemType.Helmet:

                    DialogImage.transform.localScale = new Vector3(2f, 2f, 1f);
                    break;
                case Utils.ItemType.Level:
                    DialogImage.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
                    break;
                default:
                    break;
            }
        }

        _UseCloseAnim = useCloseAnimation;

        // Takes the first Button among this object and its children, so the prefab's close button
        // must be the first one found.
        _button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener(() => Close());
    }

    /// <summary>
    /// Shared look for every Obdelia rarity: one label key and the Obdelia glow and frame.
    /// </summary>
    private void SetObdeliaLook()
    {
        ItemRarity.text = LocalizationManager.Instance.GetString("obdelia");
        glow.sprite = glowObdelia;
        infoPanelFrame.sprite = frameObdelia;
    }

    public override void Open()
    {
        base.Open();
        // Needs a CoroutineController on the same object, or GetComponent returns null here.
        GetComponent<CoroutineController>().RunAnimations("appear");
        AudioManager.Instance.FXPlayOneShot("New Item");
    }

    /// <summary>
    /// With the close animation, the base DADialog close handles teardown; otherwise the popup is
    /// removed immediately.
    /// </summary>
    public override void Close()
    {
        if(_UseCloseAnim)
        {
            base.Close();
        }
        else
        {
            // Asks the manager for the next queued dialog before this object is destroyed.
            DADialogManager.Instance.NextDialog();
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Private; only forwards to Close.
    /// </summary>
    private void ctk()
    {
        Close();
    }
}
