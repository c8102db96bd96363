/*
 * Fills the raid boss reward preview each time the popup is enabled, reading the loot car and
 * helmet ids from the raid boss info. A slot is filled from its content info when the id is above
 * zero and hidden otherwise. Legendary items swap in the legendary shine sprite. The description
 * shows the stage count the player must defeat.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidBossTutorial2Dialog : Popup
{
    [SerializeField]
    private Text _descriptionText;
    [SerializeField]
    private GameObject carSlot;
    [SerializeField]
    private GameObject helmetSlot;
    [SerializeField]
    private Image _carImage;
    [SerializeField]
    private Text _carText;
    [SerializeField]
    private Text _carRarity;
    [SerializeField]
    private Image _carShine;
    [SerializeField]
    private Image _helmetImage;
    [SerializeField]
    private Text _helmetText;
    [SerializeField]
    private Text _helmetRarity;
    [SerializeField]
    private Image _helmetShine;
    [SerializeField]
    private Sprite LegendaryShineSprite;

    private Sprite _carDefaultShine;
    private Sprite _helmetDefaultShine;
    private bool _shineDefaultsCached;

    protected override void OnEnable()
    {
        // Popup's own enable behaviour runs first, before the fields are filled.
        base.OnEnable();

        if (!_shineDefaultsCached)
        {
            _carDefaultShine = _carShine.sprite;
            _helmetDefaultShine = _helmetShine.sprite;
            _shineDefaultsCached = true;
        }

        RaidBossInfo info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;
        if (info.LootCar > 0)
        {
            carSlot.SetActive(true);
            CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(info.LootCar);
            _carImage.sprite = carContentInfo.Thumb;
            // Only the car image is resized, to 1.5 times the sprite's bounds. For example, bounds
            // of 2 by 1 give a sizeDelta of 3 by 1.5.
            _carImage.GetComponent<RectTransform>().sizeDelta = carContentInfo.Thumb.bounds.size * 1.5f;
            _carText.text = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.NameKey);
            _carRarity.text = HelperMethods.GetRarityString(carContentInfo.Rarity);
            // A non-legendary car gets back the shine sprite it had when first enabled.
            if (carContentInfo.Rarity == Rarity.Legendary)
            {
                _carShine.sprite = LegendaryShineSprite;
            }
            else
            {
                _carShine.sprite = _carDefaultShine;
            }
        }
        else
        {
            // The slot is reactivated above whenever a loot car is set.
            carSlot.SetActive(false);
        }

        if (info.LootHelmet > 0)
        {
            helmetSlot.SetActive(true);
            HelmetContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(info.LootHelmet);
            _helmetImage.sprite = helmetContentInfo.Thumb;
            _helmetText.text = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.NameKey);
            _helmetRarity.text = HelperMethods.GetRarityString(helmetContentInfo.Rarity);
            if (helmetContentInfo.Rarity == Rarity.Legendary)
            {
                _helmetShine.sprite = LegendaryShineSprite;
            }
            else
            {
                _helmetShine.sprite = _helmetDefaultShine;
            }
        }
        else
        {
            helmetSlot.SetActive(false);
        }

        _descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("defeat_x_to_win", info.StageCount.ToString());
    }
}
