/*
 * Fills a popup with the car and helmet prizes of one timed event each time it is enabled, and
 * hides any slot that has no matching reward. SetType must run before the popup is enabled,
 * because OnEnable uses the stored event to fetch rewards from PlayerDataManager. Each reward's
 * content info then supplies the thumbnail, the localized name and the upper-cased rarity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class TimeAttackTutorialDialog2 : Popup
{
    [SerializeField] TimeAttackEvent type;
    [SerializeField] Text _descriptionText;
    [SerializeField] GameObject carSlot;
    [SerializeField] GameObject helmetSlot;

    [SerializeField] Image _carImage;
    [SerializeField] Text _carText;
    [SerializeField] Text _carRarity;
    [SerializeField] Image _carShine;

    [SerializeField] Image _helmetImage;
    [SerializeField] Text _helmetText;
    [SerializeField] Text _helmetRarity;
    [SerializeField] Image _helmetShine;

    [SerializeField] Sprite LegendaryShineSprite;

    bool _shineDefaultsStored;
    Sprite _carShineDefault;
    Sprite _helmetShineDefault;

    /// <summary>
    /// Only stores the event. The new value shows up at the next OnEnable, not on an already
    /// visible popup.
    /// </summary>
    public void SetType(TimeAttackEvent value)
    {
        type = value;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        TimeAttackReward[] rewards = SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(type);

        bool isCar = false;
        bool isHelmet = false;

        if (!_shineDefaultsStored)
        {
            _carShineDefault = _carShine.sprite;
            _helmetShineDefault = _helmetShine.sprite;
            _shineDefaultsStored = true;
        }

        // If two rewards share a type, the later one wins, since both write to the same widgets.
        foreach (var reward in rewards)
        {
            if (reward.rewardType == TimeAttackRewardType.Car)
            {
                isCar = true;
                var data = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(reward.value);
                _carImage.sprite = data.Thumb;
                // The rect takes the sprite's bounds size times 1.5. For example, bounds of 2 by 1
                // give a sizeDelta of 3 by 1.5.
                _carImage.GetComponent<RectTransform>().sizeDelta = data.Thumb.bounds.size * 1.5f;
                _carText.text = SingletonBase<LocalizationManager>.Instance.GetString(data.NameKey);
                _carRarity.text = data.Rarity.ToString().ToUpper();

                // The shine sprite is only replaced for legendary items. Other rarities get
                // the sprite the image had before the first enable.
                if (data.Rarity == Rarity.Legendary)
                {
                    _carShine.sprite = LegendaryShineSprite;
                }
                else
                {
                    _carShine.sprite = _carShineDefault;
                }
            }
            else if (reward.rewardType == TimeAttackRewardType.Helmet)
            {
                isHelmet = true;
                var data = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(reward.value);
                _helmetImage.sprite = data.Thumb;
                _helmetText.text = SingletonBase<LocalizationManager>.Instance.GetString(data.NameKey);
                _helmetRarity.text = data.Rarity.ToString().ToUpper();

                if (data.Rarity == Rarity.Legendary)
                {
                    _helmetShine.sprite = LegendaryShineSprite;
                }
                else
                {
                    _helmetShine.sprite = _helmetShineDefault;
                }
            }
        }

        // Each enable shows a slot only when it has a matching reward.
        if (isCar == false)
        {
            carSlot.SetActive(false);
        }
        else
        {
            carSlot.SetActive(true);
        }

        if (isHelmet == false)
        {
            helmetSlot.SetActive(false);
        }
        else
        {
            helmetSlot.SetActive(true);
        }
    }
}
