/*
 * On each enable, fills the loot chest popup from the player's current raid boss info: first the
 * coin count, then the helmet and car rewards. A reward is shown only when its ID is above 0. Its
 * content asset supplies the localized name and the thumbnail, and its localization key feeds the
 * shared description. When both rewards exist, the car is written last, so its description
 * replaces the helmet's.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRaidLootChestInfoPopup : Popup
{
    [SerializeField]
	private Text _lootCoinsText;
	[SerializeField]
	private Text _rewardDescription;
	[SerializeField]
	private Text _helmetName;
	[SerializeField]
	private Image _helmetThumb;
	[SerializeField]
	private Text _carName;
	[SerializeField]
	private Image _carThumb;

    protected override void OnEnable()
    {
        base.OnEnable();
		
		RaidBossInfo currentInfo = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;
		_lootCoinsText.text = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.LootCoins.ToString();
		SetRewardHelmetInfo(currentInfo);
		SetRewardCarInfo(currentInfo);	
    }
	
	private void SetRewardHelmetInfo(RaidBossInfo info)
	{
		if(info.LootHelmet > 0)
		{
			HelmetContentInfoScriptable helmetInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(info.LootHelmet);
			// The name and thumbnail fields are optional; an unassigned Unity reference tests
			// false and is left alone.
			SetRewardDescription(helmetInfo.LocalizationKey);

			//old instance help prizes
			if(_helmetName)
			{
				_helmetName.text = SingletonBase<LocalizationManager>.Instance.GetString(helmetInfo.LocalizationKey);
			}
			if(_helmetThumb)
			{
				_helmetThumb.sprite = helmetInfo.Thumb;
			}
		}
	}
	
	private void SetRewardCarInfo(RaidBossInfo info)
	{
		if(info.LootCar > 0)
		{
			CarContentInfoScriptable carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(info.LootCar);
			SetRewardDescription(carInfo.LocalizationKey);

			//old instance help prizes
			if(_carName)
			{
				_carName.text = SingletonBase<LocalizationManager>.Instance.GetString(carInfo.LocalizationKey);
			}
			if(_carThumb)
			{
				_carThumb.sprite = carInfo.Thumb;
			}
		}
	}
	
	private void SetRewardDescription(string key)
	{
		//old instance help prizes
		if(_rewardDescription)
		{
			// The reward's translated name is passed as the format argument.
			_rewardDescription.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("defeat_all_four_boss_phases", SingletonBase<LocalizationManager>.Instance.GetString(key));
		}
	}
}
