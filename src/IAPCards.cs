/*
 * Store offer card views. One is a label showing the remote-configured free ticket count. Another
 * is a base card with amount texts, a picture, a buy button, ribbons and a struck-through old
 * amount. The third is a complex card that adds a formatted description and two extra texts. Most
 * setters return without effect when their target object is unassigned, so one script can drive
 * prefabs that omit parts. Text setters also apply the current localization font.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeTicketsLabel : MonoBehaviour
{
    [SerializeField]
    private Text _ticketText; 

    /// <summary>
    /// Refreshed every time the label is enabled, so it picks up the current remote setting value.
    /// </summary>
    private void OnEnable()
    {
        _ticketText.text = LocalizationManager.Instance.GetFormattedString("x_free_tickets", SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.TimeAttackInitialTickets.ToString());
    }
}

public class IAPCard : MonoBehaviour
{
    public Text textWithCoinIcon;
    public Text textWithoutCoinIcon;
    public Button buyButton;
    public Text buttonText;
    public Image image;
    public GameObject coinImage;
    public Text specialCoinAmount;
    public Image strikeTrought;
    public GameObject bestValueRibbon;
    public GameObject mostPopularRibbon;
    public GameObject onlyTodayRibbon;

    /// <summary>
    /// The strike line starts hidden and appears only after SetSpecialCoinAmount has sized it.
    /// </summary>
    private void Awake()
    {
        if (strikeTrought != null)
        {
            strikeTrought.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The early return only covers the case where both texts are missing; the text chosen by
    /// withCoin must itself be assigned.
    /// </summary>
    public void SetCoinAmount(string amount, bool withCoin)
    {
        // Can't set amount on a card that doesn't have the text objects
        if(textWithCoinIcon == null && textWithoutCoinIcon == null)
        {
            return;
        }

        if (withCoin)
        {
            textWithCoinIcon.text = amount;
            textWithCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
        }
        else
        {
            textWithoutCoinIcon.text = amount;
            textWithoutCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
        }
    }

    public void SetBestValueRibbonActive()
    {
        if (bestValueRibbon != null)
        {
            bestValueRibbon.SetActive(true);
        }
    }

    public void SetMostPopularRibbonActive()
    {
        if (mostPopularRibbon != null)
        {
            mostPopularRibbon.SetActive(true);
        }
    }

    public void SetOnlyTodayRibbonActive()
    {
        if (onlyTodayRibbon != null)
        {
            onlyTodayRibbon.SetActive(true);
        }
    }

    public Button GetButton()
    {
        return buyButton.GetComponent<Button>();
    }

    public void SetButtonText(string text)
    {
        if (buttonText == null)
        {
            return;
        }

        buttonText.text = text;
        buttonText.font = LocalizationManager.Instance.GetCurrentFontFamily();
    }

    /// <summary>
    /// The image takes the sprite's pixel size and then the given scale. For example, a 100x50
    /// sprite with scale (0.5,0.5,1) shows at 50x25.
    /// </summary>
    public void SetPicture(Sprite picture, Vector3 scale)
    {
        if (image == null)
        {
            return;
        }
        image.sprite = picture;
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(picture.rect.width, picture.rect.height);
        image.GetComponent<RectTransform>().localScale = scale;
    }

    public void ToggleCoinImage(bool show)
    {
        if (coinImage == null)
        {
            return;
        }
        // SetActive is only called when the visible state actually has to change.
        if (show && !coinImage.activeInHierarchy)
        {
            coinImage.SetActive(true);
        }
        else if (!show && coinImage.activeInHierarchy)
        {
            coinImage.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the new amount, then sizes the strike line to the width of the current
    /// textWithCoinIcon text. textWithCoinIcon and strikeTrought must both be assigned.
    /// </summary>
    public void SetSpecialCoinAmount(int amount)
    {
        if (specialCoinAmount == null)
        {
            return;
        }

        specialCoinAmount.text = amount.ToString();
        specialCoinAmount.font = LocalizationManager.Instance.GetCurrentFontFamily();

        // Set strike trought len based on text amount to the strike trought item
        Font font = textWithCoinIcon.font;
        // Characters must be in the font texture before GetCharacterInfo can report their advance
        // widths.
        font.RequestCharactersInTexture(textWithCoinIcon.text, font.fontSize, FontStyle.Normal);

        CharacterInfo characterInfo = new CharacterInfo();
        int width = 0;
        foreach (char c in textWithCoinIcon.text)
        {
            font.GetCharacterInfo(c, out characterInfo, font.fontSize);
            // Width is the sum of per-character advances at the font's own size. For example,
            // advances 12, 12 and 10 give 34, and the line is set to 42 wide.
            width += characterInfo.advance;
        }

        RectTransform rect = strikeTrought.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width + 8, rect.sizeDelta.y);

        // Show the strtought after calculating the size
        strikeTrought.gameObject.SetActive(true);
    }
}

// Complex cards contain images, descriptions, titles, cost values.
// These things cannot be hardcoded into the standard IAPCard object.
public class IAPCardComplex : IAPCard
{
    public Text Description;
    public Text AlternativeText1;
    public Text AlternativeText2;

    // Replacements = string list of replacements that will be added to the main description.
    public void SetDescription(string description, string[] replacements)
    {
        if (Description != null)
        {
            // A null array uses the plain lookup, so no format placeholders are filled.
            if (replacements != null)
            {
                Description.text = LocalizationManager.Instance.GetFormattedString(description, replacements);
            }
            else
            {
                Description.text = LocalizationManager.Instance.GetString(description);
            }
        }
    }

    public void SetAlternativeText1(string alternativeText1)
    {
        if (AlternativeText1 != null)
        {
            AlternativeText1.text = LocalizationManager.Instance.GetString(alternativeText1);
        }
    }

    public void SetAlternativeText2(string alternativeText2)
    {
        if (AlternativeText2 != null)
        {
            AlternativeText2.text = LocalizationManager.Instance.GetString(alternativeText2);
        }
    }

    public void SetPicture(RectTransform buttonRect, Sprite picture)
    {
        if (image == null)
        {
            return;
        }
        image.sprite = picture;

        RectTransform imgRectTransform = image.GetComponent<RectTransform>();
        imgRectTransform.sizeDelta = new Vector2(buttonRect.rect.width, buttonRect.rect.height);
        imgRectTransform.localScale = new Vector2(1f, 1f);
    }
}
