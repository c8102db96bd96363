/*
 * The game's fixed data: the daily challenges a day's challenge is drawn from, the cars that
 * shoot, and the achievement conditions that unlock items (a statistic reaching a value gives an
 * item), with lookups of an item's condition and name key. AchievementItem is a reward waiting
 * in the save data to be shown to the player.
 */
using System;
using System.Collections.Generic;
using Serializer;
using Utils;

/// <summary>
/// Fixed game data with its lookups. The public GetAchievementConditionForItem forwards to the
/// nested AchievementsStaticData, which scans achievementConditions. Challenge builds each daily
/// challenge from one amount, so its description, requirement and end condition always agree.
/// GetLocalizationKeyForItem reads the item's content info from ResourceManagerMono.
/// </summary>
public static class StaticDataObjects
{
	[Serializable]
	public class AchievementItem
	{
		public ItemType type;
		public int id;
		public string descriptionKey;

		public AchievementItem(ItemType type, int id, string descriptionKey)
		{
			this.type = type;
			this.id = id;
			this.descriptionKey = descriptionKey;
		}
	}

	public class AchievementCondition
	{
		public ItemType itemTypeToBeUnlocked;
		public int itemToBeUnlockedID;
		public AchievementConditionType achievementConditionType;
		public int itemIDForCondition;
		public int valueToAchieve;

		public string GetLocalizedDescription()
		{
			// The key is "achievement_" plus the condition type's enum name, and valueToAchieve
			// fills the format slot. For example, MissionsCompleted with 10 formats
			// "achievement_MissionsCompleted" with "10".
			return SingletonBase<LocalizationManager>.Instance.GetFormattedString("achievement_" + achievementConditionType, valueToAchieve.ToString());
		}
	}

	public static class AchievementsStaticData
	{
		public static AchievementCondition GetAchievementConditionForItem(ItemType type, int id)
		{
			// Returns the first condition that matches both the type and the id, or null when none
			// does. For example, (Helmet, biker) finds the third entry, which needs 5 flawless
			// victories.
			return Array.Find(achievementConditions, c => c.itemTypeToBeUnlocked == type && c.itemToBeUnlockedID == id);
		}
	}

	public static readonly DailyChallenge[] DailyChallenges =
	{
		Challenge("win_x_rounds", Mission.EndConditionType.WinRounds, 5, 50),
		Challenge("smash_x_helmets", Mission.EndConditionType.SmashHelmets, 10, 75),
		Challenge("win_x_games", Mission.EndConditionType.WinGames, 3, 50),
		Challenge("make_x_headshots", Mission.EndConditionType.HeadShots, 5, 100)
	};

	public static readonly List<int> ShootingCarIds = new List<int>();

	public static readonly AchievementCondition[] achievementConditions =
	{
		new AchievementCondition { itemTypeToBeUnlocked = ItemType.Car, itemToBeUnlockedID = (int)CarID.monster, achievementConditionType = AchievementConditionType.MissionsCompleted, valueToAchieve = 10 },
		new AchievementCondition { itemTypeToBeUnlocked = ItemType.Car, itemToBeUnlockedID = (int)CarID.car_90, achievementConditionType = AchievementConditionType.SuperStarMissionsCompleted, valueToAchieve = 10 },
		new AchievementCondition { itemTypeToBeUnlocked = ItemType.Helmet, itemToBeUnlockedID = (int)HelmetID.biker, achievementConditionType = AchievementConditionType.FlawlessVictories, valueToAchieve = 5 }
	};

	public static AchievementCondition GetAchievementConditionForItem(ItemType type, int id)
	{
		return AchievementsStaticData.GetAchievementConditionForItem(type, id);
	}

	public static string GetLocalizationKeyForItem(ItemType type, int id)
	{
		ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(type, id);
		// An item with no content info gets an empty key rather than null.
		return info != null ? info.LocalizationKey : string.Empty;
	}

	/// <summary>
	/// Example: ("smash_x_helmets", SmashHelmets, 10, 75) makes a challenge that needs 10 smashed
	/// helmets, shows "10" in its text and pays 75 coins.
	/// </summary>
	static DailyChallenge Challenge(string descriptionKey, Mission.EndConditionType type, int amount, int coins)
	{
		return DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = descriptionKey;
			c.descriptionReplaceStrings = new[] { amount.ToString() };
			c.requirement = amount;
			c.allowMission = true;
			// The single end condition's target is the same amount as the requirement.
			c.endConditions = new[] { new Mission.EndCondition(true, type, amount) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, coins) };
		});
	}
}
