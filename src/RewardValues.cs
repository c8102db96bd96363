/*
 * The economy's tables by rarity: the bolt and hot bolt price of an item, the bolts a duplicate
 * item gives, and a mission's coin reward the first time and on replays ("grind"). Watching a
 * video doubles a mission's coins, so the video bonus equals the reward. Values are plain ones
 * rising with rarity; the theme does not change a price.
 */
using Utils;

public static class RewardValues
{
	public static int GetRarityBoltPrice(Rarity rarity, LevelTheme theme)
	{
		switch (rarity)
		{
			case Rarity.Common:
			case Rarity.CommonObdelia:
				return 30;
			case Rarity.Rare:
			case Rarity.RareObdelia:
				return 90;
			case Rarity.EpicObdelia:
				return 180;
			case Rarity.Legendary:
			case Rarity.LegendaryObdelia:
				return 300;
			default:
				return 0;
		}
	}

	// Only the event (Obdelia) rarities are sold for hot bolts.
	public static int GetRarityHotBoltPrice(Rarity rarity, LevelTheme theme)
	{
		switch (rarity)
		{
			case Rarity.CommonObdelia:
				return 10;
			case Rarity.RareObdelia:
				return 30;
			case Rarity.EpicObdelia:
				return 60;
			case Rarity.LegendaryObdelia:
				return 100;
			default:
				return 0;
		}
	}

	// The GlobalConstants duplicate rewards; items above rare give the legendary amount.
	public static int GetDuplicateBoltReward(Rarity rarity)
	{
		switch (rarity)
		{
			case Rarity.None:
				return 0;
			case Rarity.Common:
			case Rarity.CommonObdelia:
				return GlobalConstants.DUPLICATE_COMMON_RARITY_DUST;
			case Rarity.Rare:
			case Rarity.RareObdelia:
				return GlobalConstants.DUPLICATE_RARE_RARITY_DUST;
			default:
				return GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST;
		}
	}

	public static int Get1TimeCoinRewardForRarity(Rarity rarity)
	{
		switch (rarity)
		{
			case Rarity.Rare:
				return 200;
			case Rarity.Legendary:
				return 400;
			default:
				return 100;
		}
	}

	public static int GetGrindCoinRewardForRarity(Rarity rarity)
	{
		return Get1TimeCoinRewardForRarity(rarity) / 5;
	}

	public static int Get1TimeVideoBonusForRarity(Rarity rarity)
	{
		return Get1TimeCoinRewardForRarity(rarity);
	}

	public static int GetGrindVideoBonusForRarity(Rarity rarity)
	{
		return GetGrindCoinRewardForRarity(rarity);
	}
}
