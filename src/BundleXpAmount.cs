/*
 * Shows the experience a shop bundle would give, as "+N" followed by the localized xp word.
 * GetXpAmount walks the bundle's cars, arenas and helmets and skips any the player already has
 * open in PlayerData. It adds points by each remaining item's rarity, so the figure drops as
 * bundle contents get unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using IapControllers;

public class BundleXpAmount : MonoBehaviour {

	public IAPContentInfo contentInfo;
	public Text xpText;

	void Start ()
	{
		// The text is built only once in Start, so unlocks made while this object stays alive do
		// not change it.
		xpText.text = "+" + GetXpAmount() + SingletonBase<LocalizationManager>.Instance.GetString("xp");

	}

	private int GetXpAmount()
	{
		// All three categories use the same scale: Common 2, Rare 3, Legendary 4, and the four
		// later tiers 2, 3, 4 and 5 in the order tested. A rarity matching none of these adds
		// nothing. Example: an unowned Rare car, an unowned Common arena and an owned Legendary
		// helmet give 3 + 2 + 0 = 5.
		int xpAmount = 0;
		//car
		foreach (CarID carID in contentInfo.CarContent)
		{
			CarBehavior _car = SingletonBase<GameManager>.Instance.GetCar((int)carID);
			if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains((int)carID))
			{
				if(_car.rarity == Rarity.Common)
				{
					xpAmount += 2;
				}
				else if(_car.rarity == Rarity.Rare)
				{
					xpAmount += 3;
				}
				else if(_car.rarity == Rarity.Legendary)
				{
					xpAmount += 4;
				}
				else if(_car.rarity == Rarity.CommonObdelia)
				{
					xpAmount += 2;
				}
				else if(_car.rarity == Rarity.RareObdelia)
				{
					xpAmount += 3;
				}
				else if(_car.rarity == Rarity.EpicObdelia)
				{
					xpAmount += 4;
				}
				else if(_car.rarity == Rarity.LegendaryObdelia)
				{
					xpAmount += 5;
				}
			}
		}
		//arena
		foreach (LevelID arenaID in contentInfo.ArenaContent)
		{
			ArenaContentInfoScriptable _arena = SingletonBase<GameManager>.Instance.GetLevel((int)arenaID);
			// Arenas are checked against openLevelIds, using the integer form of the ID.
			if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains((int)arenaID))
			{
				if(_arena.Rarity == Rarity.Common)
				{
					xpAmount += 2;
				}
				else if(_arena.Rarity == Rarity.Rare)
				{
					xpAmount += 3;
				}
				else if(_arena.Rarity == Rarity.Legendary)
				{
                    xpAmount += 4;
                }
                else if(_arena.Rarity == Rarity.CommonObdelia)
                {
                    xpAmount += 2;
                }
                else if(_arena.Rarity == Rarity.RareObdelia)
                {
                    xpAmount += 3;
                }
                else if(_arena.Rarity == Rarity.EpicObdelia)
                {
                    xpAmount += 4;
                }
                else if(_arena.Rarity == Rarity.LegendaryObdelia)
                {
                    xpAmount += 5;
                }

            }
        }
        //helmet
        foreach (HelmetID helmetID in contentInfo.HelmetContent)
        {
            // Helmet info comes from ResourceManagerMono keyed by the enum itself, while ownership
            // is checked by its integer form.
            HelmetContentInfoScriptable _helmet = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID);
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains((int)helmetID))
            {
				if(_helmet.Rarity == Rarity.Common)
				{
					xpAmount += 2;
				}
				else if(_helmet.Rarity == Rarity.Rare)
				{
					xpAmount += 3;
				}
				else if(_helmet.Rarity == Rarity.Legendary)
				{
                    xpAmount += 4;
                }
                else if(_helmet.Rarity == Rarity.CommonObdelia)
                {
                    xpAmount += 2;
                }
                else if(_helmet.Rarity == Rarity.RareObdelia)
                {
                    xpAmount += 3;
                }
                else if(_helmet.Rarity == Rarity.EpicObdelia)
                {
                    xpAmount += 4;
                }
                else if(_helmet.Rarity == Rarity.LegendaryObdelia)
                {
                    xpAmount += 5;
                }
            }
        }
        return xpAmount;
    }
}
