/*
 * Defines missions, their end conditions and rewards, and the per-pool progress kept in saves. A
 * Mission built by MissionWithAction serves as a prototype: instantiatedMission,
 * instantiatedHardcoreMission and MissionWithEncodedString each make an independent object through
 * BinaryFormatter and then run instantiationAction on it. Progress arrives through
 * SetConditionTypeUpTo and IncreaseConditionTypeBy. A loss condition being reached may reset the
 * mission, while a victory condition being reached calls Complete, which sets completed only when
 * every victory condition is met and no loss condition is. Coin amounts come from the rewards, the
 * rarity tables in RewardValues and MissionManager's completion record.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

namespace Serializer
{
	[Serializable]
	public class MissionDataObject
	{
		public MissionDataObject(int id)
		{
			// Every record made by this constructor starts as Completed.
			MissionCompletionState = Utils.MissionCompletionType.Completed;
			MissionID = id;
		}

		public int MissionID;
		public Utils.MissionCompletionType MissionCompletionState;
	}
	
	[Serializable]
	public class Mission
	{	
		
		// Helper function to produce an instance of this class with an "action block" as initialization
		public static Mission MissionWithAction(Action<Mission> action)
		{
			// The action runs on a fresh Mission before it is returned, so all setup happens in
			// one expression.
			Mission mission = new Mission();
			action(mission);
			return mission;
		}

		// Required when this is a prototype, since it has to be encapsulated in a managable data structure
		public Mission instantiatedMission()
		{
            Mission mission = null;

            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, this);
                ms.Position = 0;
                mission = (Mission)bf.Deserialize(ms);
            }
			if (mission == null) {
				return null;
			}

			// The action stays set on the copy, so copying the copy runs it again.
			if(mission.instantiationAction != null)
				mission.instantiationAction(mission);

			return mission;
			
		}

		public Mission instantiatedHardcoreMission()
		{
            Mission mission = null;

            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies hardcoreVersion rather than this mission, so the result is the hardcore
                // variant's own data.
                bf.Serialize(ms, hardcoreVersion);
                ms.Position = 0;
                mission = (Mission)bf.Deserialize(ms);
            }

			if (mission == null) {
				return null;
			}

			if(mission.instantiationAction != null)
				mission.instantiationAction(mission);

			return mission;
			
		}
		
		public string EncodedMission()
		{
            string encodedString = String.Empty;


			BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, this);
                ms.Position = 0;
              
                byte[] result;

                // The reader reads the whole stream from position 0, so the Base64 text holds the
                // complete serialized mission.
                using (BinaryReader br = new BinaryReader(ms))
                {
                    result = br.ReadBytes((int)ms.Length); 
                }

				encodedString = Convert.ToBase64String(result);
            }

			return encodedString;
		}
		
		public static Mission MissionWithEncodedString(string encodedString, bool initialize)
		{
			// Convert.FromBase64String throws FormatException on text that is not valid Base64.
			byte[] bytes = Convert.FromBase64String(encodedString);
			BinaryFormatter bf = new BinaryFormatter();
			Mission mission = null;

			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(bytes, 0, bytes.Length);
				ms.Position = 0;
				mission = (Mission)bf.Deserialize(ms);
			}

			if (mission == null) {
				return null;
			}
			
			if(mission.instantiationAction != null)
				mission.instantiationAction(mission);

			return mission;
		}

		[Serializable]
		public class EndCondition
		{
			public EndCondition(){}
			
			/// <summary>
			/// With the parameterless constructor, amountRequired stays 0, so the first progress
			/// check already counts the condition as reached.
			/// </summary>
			public EndCondition(bool victoryCondition, Mission.EndConditionType type, int requiredAmount)
			{
				this.victoryCondition = victoryCondition;
				this.type = type;
				amountRequired = requiredAmount;
			}
			
			/// <summary>
			/// A false victoryCondition makes this a loss condition: reaching amountRequired fails
			/// the mission instead of advancing it.
			/// </summary>
			public bool victoryCondition = true;
			public int amountComplete;
			public int amountRequired;
			public Mission.EndConditionType type;
		}
		
		[Serializable]
		public class Reward
		{
			public Reward(){}
			
			public Reward(Mission.RewardType type, int value)
			{
				this.type = type;
				this.value = value;
			}
			
			public Mission.RewardType type;
			public int value;
		}

		public bool active;
		public bool allowsHighScore;
		public int id;
		public int players;

		/// <summary>
		/// OptionalField lets older saved data that lacks a field still deserialize.
		/// BinaryFormatter runs no constructors or field initializers, so such fields come back as
		/// 0, false or null.
		/// </summary>
		[OptionalField]
		public DateTime date;

		public Utils.GameMode gameMode;

		[OptionalField]
		public bool isHardcoreVersion;

		public string missionName;
		public string missionDescription;
		public string[] missionDescriptionReplaceStrings;

		public ArrayList carPoolP1;
		public ArrayList carPoolP2;
		public ArrayList alternativeCarPoolP2;
		public bool useAlternativeCarPool;
		public float customSpawnInterval;
		public bool useCustomSpawnInterval;
		public bool summonP2CarsAndHelmetsInOrder;
		public int p2PoolIndex;
		public ArrayList helmetPoolP1;
		public ArrayList helmetPoolP2;
		public bool useInvisibleHelmetForP1;
		public bool useInvisibleHelmetForP2;

		public int specificCarToKill;
		public int specificHelmetToKill;

		[OptionalField]
		public bool completeMissionOnPlayerDead;

		public ArrayList levelPool;
		public EndCondition[] endConditions;
		public Reward[] rewards;
		public bool rewardCollected; // if the Coins were collected from the score screen
		public bool resetOnFail;
		public bool completed;
		public bool victoryScreenShown;
		public bool victoryPopUpShown;
		public bool useImmuneHelmetP1;
		public bool useImmuneHelmetP2;

		public int missionVersion;

		public string musicFile;

		public RoundSettings roundSettingsOverride;

		public MissionPoolType poolId;

		public string[] collectableLayouts;

		public string collectableObject;

		[OptionalField]
		public string customItemSpawnerLayoutName;

		[OptionalField]
		public bool collectablesSpawnInOrder;

		public Action<Mission> instantiationAction;

		[OptionalField]
		public bool epic;

		[OptionalField]
		public Mission hardcoreVersion;

		/// <summary>
		/// Not serialized, so every copy made by the BinaryFormatter methods starts with false.
		/// </summary>
		[NonSerialized]
		public bool firstCompletion = false;

		[OptionalField]
		public int dayOffset;

		[OptionalField]
		public Utils.MissionTheme missionTheme;

		[OptionalField]
		public bool isRandomMission = false;

		/// <summary>
		/// If older data lacks this field, it deserializes as false rather than true, because
		/// initializers do not run.
		/// </summary>
		[OptionalField]
		public bool availableInChina = true;

		[OptionalField]
		public bool useInvisibleCarP1;

		public bool useInvisibleCarP2;

		[OptionalField]
		public string helpText = string.Empty;

		[OptionalField]
		public Rarity rarity = Rarity.Common;

		/// <summary>
		/// The first three values are wildcards: AllWinConditions matches every victory condition,
		/// AllLossConditions every loss condition, and AllConditions all of them.
		/// </summary>
		public enum EndConditionType	{
													AllWinConditions,
													AllLossConditions,
													AllConditions,
													WinRounds,
													LoseRounds,
													WinGames,
													LoseGames,
													CollectItems,
													KothScore,
													KillBoss,
													KillSpecificEnemy,
													SmashHelmets,
													HeadShots,
													WaterKills,
													SawbladeKills,
													FlawlessVictories,
													CompleteMissions,
													LoseItems,
													FootballGoals,
													FootballOpponentGoals
												}
		
		public enum RewardType {
									Coins,
									Car,
									Level,
									Helmet,
									Keys,
									BossAchievement,
									CoinsWithAdReward,
									CoinsByRarity,
									RandomCar,
									RandomHelmet,
									RandomLevel
								}

		/// <summary>
		/// Selects one of the four rarity-based lookups in GetCoinRewardByRarity.
		/// </summary>
		public enum CoinRewardType
		{
			firstTime,
			firstTimeAd,
			grind,
			grindAd
		}
		
		public void Reset()
		{
			Debug.LogError("resersetst");
			// Zeroes all condition progress and turns off the alternative car pool and custom
			// spawn interval. completed is left unchanged.
			foreach (EndCondition cond in endConditions)
			{
				cond.amountComplete = 0;
			}

			useAlternativeCarPool = false;
			useCustomSpawnInterval = false;
		}
		
		public int CoinRewardAmount()
		{
			bool missionAlreadyCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(id);
			
			int amount=0;
			// A Coins reward adds its value. A CoinsByRarity reward adds the grind amount if
			// MissionManager already lists the mission as completed, and the first-time amount
			// otherwise.
			foreach (Reward reward in rewards)
			{
				if (reward.type == RewardType.Coins)
				{
					amount += reward.value;

				}
				else if (reward.type == RewardType.CoinsByRarity)
				{
					amount += GetCoinRewardByRarity(rarity, missionAlreadyCompleted ? CoinRewardType.grind : CoinRewardType.firstTime);
				}
			}

			// Ids above 20100 add 25 coins until the first completion. Example: one Coins reward
			// of 50 on id 20150, not yet completed, gives 75.
			if(id > 20100)
			{
				//Daily missions:
				if(!missionAlreadyCompleted)
				{
					amount += 25;
				}
			}
			
			return amount;
		}

		public int CoinRewardAmountWithAd()
		{
			bool missionAlreadyCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(id);
			
			int amount=0;
			// Only CoinsWithAdReward and CoinsByRarity count here; plain Coins rewards are left
			// out, and the rarity lookups include the video bonus.
			foreach (Reward reward in rewards)
			{
				if (reward.type == RewardType.CoinsWithAdReward)
				{
					amount += reward.value;
					
				}
				else if (reward.type == RewardType.CoinsByRarity)
				{
					amount += GetCoinRewardByRarity(rarity, missionAlreadyCompleted ? CoinRewardType.grindAd : CoinRewardType.firstTimeAd);
				}
			}
			
			if(id > 20100)
			{
				//Daily missions:
				if(!missionAlreadyCompleted)
				{
					amount += 25;
				}
			}

			return amount;
		}

		public int CoinRewardAmountForCompletedMission()
		{
			int coinRewardRaw = CoinRewardAmount();

			// Computes ceil(raw / 20) * 5, a quarter of the reward rounded up to a multiple of 5.
			// Example: raw 75 gives 15, then 3.75, ceil 4, result 20; raw 0 gives 0.
			float roundedCoinRewardRaw = (float)coinRewardRaw / 5f;
			return(int)(Mathf.Ceil(roundedCoinRewardRaw / 4f) * 5f );
		}

		public int KeyRewardAmount()
		{
			int amount=0;
			foreach (Reward reward in rewards)
			{
				if (reward.type == RewardType.Keys)
				{
					amount += reward.value;
				}
			}
			
			return amount;
		}

		public bool HasGiftReward()
		{
			foreach (Reward reward in rewards)
			{
				// Car, Helmet, Level and their Random variants count as gifts; coins, keys and
				// achievements do not.
				if(reward.type == RewardType.Car || reward.type == RewardType.Helmet || reward.type == RewardType.Level || reward.type == RewardType.RandomCar || reward.type == RewardType.RandomHelmet || reward.type == RewardType.RandomLevel)
				{
					return true;
				}
			}
			
			return false;
		}

		public void SetConditionTypeUpTo(EndConditionType type, int amount)
		{
			foreach (EndCondition cond in endConditions)
			{
				if (cond.type == type || (type == EndConditionType.AllWinConditions && cond.victoryCondition) || (type == EndConditionType.AllLossConditions && !cond.victoryCondition) || type == EndConditionType.AllConditions)
				{
					// Math.Max keeps progress from dropping below its current value.
					cond.amountComplete = Math.Max(cond.amountComplete, amount);
					if(cond.amountComplete >= cond.amountRequired)
					{
						// Once the mission is completed, reaching a condition again does nothing
						// further.
						if (!completed)
						{
							if(!cond.victoryCondition)
							{
								// This path sends no MissionFailed analytics event.
								Debug.Log("SetConditionTypeTo: fail condition met");
								if(resetOnFail)
								{
									Reset();
								}
							}
							else
							{
								Complete();
							}
						}
					}
				}
			}
		}

		public void IncreaseConditionTypeBy(EndConditionType type, int amount)
		{
			foreach (EndCondition cond in endConditions)
			{
				if (cond.type == type || (type == EndConditionType.AllWinConditions && cond.victoryCondition) || (type == EndConditionType.AllLossConditions && !cond.victoryCondition) || type == EndConditionType.AllConditions)
				{
					cond.amountComplete += amount;
					if(cond.amountComplete >= cond.amountRequired)
					{
						if (!completed)
						{
							if(!cond.victoryCondition)
							{
								//AnalyticsEvent - Mission failed
								string missionId = string.Empty;
								if(isRandomMission)
								{
									// Generated missions are named by their date, with month and
									// day not zero-padded; other missions use missionName.
									missionId = "GeneratedMission_" + date.Year + "-" + date.Month + "-" + date.Day;
								}
								else
								{
									missionId = missionName;
								}

								List<KeyValuePair<string,object>> parameter = new List<KeyValuePair<string,object>>
								{
									new KeyValuePair<string, object>("Mission_name", missionId)
								};

								AnalyticsController.GenericAnalyticsEvent("MissionFailed", parameter, 0, true);
		 
								if(resetOnFail)
								{
									Reset();
								}
							}
							else
							{
								Complete();
							}
						}
					}
				}
			}
		}
		
		protected void Complete()
		{
			if (completed)
				return;
			// Checks every condition, not only the one just reached. A single unmet victory
			// condition or any reached loss condition returns without completing. Example: with
			// two victory conditions, the first reaching its amount while the second is short
			// leaves completed false until the second is reached too.
			foreach (EndCondition cond in endConditions)
			{
				if(cond.victoryCondition)
				{
					if(cond.amountComplete < cond.amountRequired)
					{
						Debug.Log("Completed: Not all victory condition met");
						return;
					}
				}
				else
				{
					if(cond.amountComplete >= cond.amountRequired)
					{
						Debug.Log("Completed: fail condition met");
						return;
					}
				}

			}
			completed = true;
			Debug.Log("Mission completed: " + missionName);
			return;
		}

		public bool HasFailed()
		{
			// True as soon as any loss condition's progress is at or above its required amount;
			// victory conditions are ignored.
			foreach (EndCondition cond in endConditions)
			{
				if(!cond.victoryCondition)
				{
					if(cond.amountComplete >= cond.amountRequired)
					{
						return true;
					}
				}
			}

			return false;
		}


		private int GetCoinRewardByRarity(Rarity rarity, CoinRewardType coinRewardType)
		{
			int val = 0;
			
			
			// The ad variants add the matching video bonus to the base first-time or grind amount;
			// an unlisted value leaves 0.
			if(coinRewardType == CoinRewardType.firstTime)
			{
				val = RewardValues.Get1TimeCoinRewardForRarity(rarity);
			}
			else if(coinRewardType == CoinRewardType.firstTimeAd)
			{
				val = RewardValues.Get1TimeCoinRewardForRarity(rarity) + RewardValues.Get1TimeVideoBonusForRarity(rarity);
			}
			else if(coinRewardType == CoinRewardType.grind)
			{
				val = RewardValues.GetGrindCoinRewardForRarity(rarity);
			}
			else if(coinRewardType == CoinRewardType.grindAd)
			{
				val = RewardValues.GetGrindCoinRewardForRarity(rarity) + RewardValues.GetGrindVideoBonusForRarity(rarity);
			}
			
			return val;
		}
	}
	
	[Serializable]
	public class MissionPool
	{
		public static MissionPool PoolWithAction(Action<MissionPool> action)
		{
			// Builds an empty pool and lets the action fill it, just as MissionWithAction does for
			// missions.
			MissionPool pool = new MissionPool();
			action(pool);
			return pool;
		}

		public MissionPoolType id;
		
		public Mission activeMission;
		public int missionsCompleted;
		public int missionsUnlocked = 1;

		/// <summary>
		/// As with other OptionalField members, older data lacking this field gives 0 rather than
		/// the initializer's 1.
		/// </summary>
		[OptionalField]
		public int hardcoreMissionsUnlocked = 1;
		public int missionsUntilBoss;
		public List<int> usedMissionIds;

		public bool lockOpened;
		public int bossMissionsWon;

		public Utils.SerializableSet<int> finishedMissionIds;

		/// <summary>
		/// The NonSerialized fields below hold pool configuration that is not saved, so after
		/// loading they stay empty or default until filled again.
		/// </summary>
		[NonSerialized]
		public List<RuntimeMission> missions;

		[NonSerialized]
		public string nameKey;

		[NonSerialized]
		public int bossBattleFrequency;

		[NonSerialized]
		public int limitToOpen;

		[NonSerialized]
		public string cardName;

		[NonSerialized]
		public bool locked;

		[NonSerialized]
		public string lockedScreenBg;

		[NonSerialized]
		public int usedMissionListLength;

		[NonSerialized]
		public string musicFile;

		[NonSerialized]
		public string scrollViewItemPrefabName;

		[NonSerialized]
		public int menuBackgroundLevelID;

		[NonSerialized]
		public int unlockPrice;
	}
}
