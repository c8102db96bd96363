/*
 * Makes a calendar day's mission when the calendar has none for that day. The day's offset picks
 * one of the RandomMissionData themes allowed in the player's region, and a random generator
 * seeded by the date draws the arena, the opponent cars and helmets from the theme's pools, so a
 * date always gives the same mission. A theme tagged Collectables with layouts gives a collect
 * mission, a theme tagged Koth a King of the Hill score mission, any other a classic mission won
 * by rounds whose count grows with the theme's car difficulty. Without themes the mission is a
 * classic match on random content.
 */
using System;
using System.Linq;
using Serializer;
using UnityEngine;
using Utils;

public class MissionGenerator
{
	readonly RandomMissionData[] _themes;

	public MissionGenerator(RandomMissionData[] themes)
	{
		_themes = themes ?? new RandomMissionData[0];
	}

	public RuntimeMission GetDaily(DateTime date, int offset)
	{
		System.Random random = new System.Random(date.Year * 10000 + date.Month * 100 + date.Day);
		MissionTemplate template = ScriptableObject.CreateInstance<MissionTemplate>();
		template.gameMode = GameMode.Classic;
		template.missionName = "daily_mission";
		template.rewards = new[] { new Reward(RewardType.CoinsByRarity, 0) };
		int rounds = 3;

		RandomMissionData[] allowed = _themes.Where(t => t.Restrictions == null || !t.Restrictions.Contains(SingletonBase<GameManager>.Instance.PlayerRegion)).ToArray();
		if (allowed.Length > 0)
		{
			RandomMissionData theme = allowed[Math.Abs(offset) % allowed.Length];
			template.missionName = theme.poolname;
			LevelID[] levels = theme.intLevelpool();
			template.levelPool = levels.Length > 0 ? new[] { levels[random.Next(levels.Length)] } : levels;
			template.carPoolP2 = theme.intCarpool().OrderBy(c => random.Next()).Take(3).ToArray();
			template.helmetPoolP2 = theme.intHelmetpool().OrderBy(h => random.Next()).Take(3).ToArray();
			rounds = 3 + Mathf.Clamp(theme.carDifficulty, 0, 4);
			if (theme.hasTag(MissionGeneratorTags.Collectables) && theme.collectableLayouts != null && theme.collectableLayouts.Length > 0)
			{
				int layout = random.Next(theme.collectableLayouts.Length);
				template.gameMode = GameMode.Koth;
				template.winByCollectingItems = true;
				template.collectableLayouts = new[] { theme.collectableLayouts[layout] };
				template.collectableObject = theme.collectableObject;
				template.collectablesSpawnInOrder = theme.collectablesSpawnInOrder != null && layout < theme.collectablesSpawnInOrder.Length && theme.collectablesSpawnInOrder[layout];
				template.itemsToCollect = 5 + rounds;
				template.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.CollectItems, template.itemsToCollect), new Mission.EndCondition(false, Mission.EndConditionType.LoseRounds, 1) };
				template.missionDescription = "mission_collect_items";
			}
			else if (theme.hasTag(MissionGeneratorTags.Koth))
			{
				template.gameMode = GameMode.Koth;
				template.scoreToEndGame = 5 * rounds;
				template.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.KothScore, template.scoreToEndGame), new Mission.EndCondition(false, Mission.EndConditionType.LoseRounds, 1) };
				template.missionDescription = "mission_koth_score";
			}
		}
		if (template.endConditions == null)
		{
			template.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.WinRounds, rounds), new Mission.EndCondition(false, Mission.EndConditionType.LoseGames, 1) };
			template.missionDescription = "mission_win_rounds";
		}
		template.missionDescriptionReplaceStrings = new[] { template.endConditions[0].amountRequired.ToString() };

		RuntimeMission mission = new RuntimeMission(template);
		mission.Date = date;
		mission.IsGeneratedMission = true;
		return mission;
	}
}
