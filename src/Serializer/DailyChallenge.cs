/*
 * Describes one daily challenge and tracks its progress. Definitions are built with
 * ChallengeWithAction, and instantiatedChallenge makes a copy for each use and runs the stored
 * instantiationAction once on that copy. Progress arrives through SetConditionTypeUpTo or
 * IncreaseConditionTypeBy, and both ignore the call unless the current MatchSettings and
 * MissionManager state fit the challenge's arena, car, AI and mission rules. When a loss condition
 * reaches its amount, all progress is wiped. When a victory condition does, the challenge is
 * recorded in PlayerDataManager, the game is saved and any DailyChallengeUI is told.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


namespace Serializer
{
	[Serializable]
	public class DailyChallenge
	{
		public static DailyChallenge ChallengeWithAction(Action<DailyChallenge> action)
		{
			DailyChallenge challenge = new DailyChallenge();
			action(challenge);
			return challenge;
		}

		public DailyChallenge instantiatedChallenge() // performs a deep copy of the object
		{
            DailyChallenge challenge = null;

            // Serializing to memory and reading it back gives a deep copy, so the copy's
            // endConditions and rewards are separate objects from the definition's.
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, this);
                ms.Position = 0;
                challenge = (DailyChallenge)bf.Deserialize(ms);
            }
			if (challenge == null) {
				return null;
			}
			
			if(challenge.instantiationAction != null)
				challenge.instantiationAction(challenge);

			// Because the action is cleared, copying this copy again will not rerun it.
			challenge.instantiationAction = null;
			
			return challenge;
		}

		public DateTime deadline;
		public string descriptionKey;
		public string[] descriptionReplaceStrings;
		public int requirement;
		public int status;
		public int itemId1;
		public int itemId2;
		public bool p1AIOn;
		public bool p2AIOn = true;
		public int requiredArenaID; //allowed to be 0 if arena doesn't matter
		public int requiredP1CarID; //allowed to be 0 if car doesn't matter
		public int requiredP2CarID; //allowed to be 0 if car doesn't matter
		public bool allowMission;
		
		public Mission.Reward[] rewards;
		public Mission.EndCondition[] endConditions;
		public Action<DailyChallenge> instantiationAction;
		public System.Func<bool> allowed;

		/// <summary>
		/// OptionalField lets saved data that lacks this field still deserialize, leaving the field
		/// at its default.
		/// </summary>
		[OptionalField]
		public int completedChallengesRequired;

		[OptionalField]
		public bool shootingCarRequired;

		/// <summary>
		/// Example: key "win", P1 car 3, no P2 car and arena 5 gives "win%3%0%5".
		/// </summary>
		public string IdKey() {
			return descriptionKey + "%" + requiredP1CarID + "%" + requiredP2CarID + "%" + requiredArenaID;
		}

		public int CoinRewardAmount()
		{
			int amount=0;
			foreach (Mission.Reward reward in rewards)
			{
				if (reward.type == Mission.RewardType.Coins)
				{
					amount += reward.value;
				}
			}
			
			return amount;
		}

		public void SetConditionTypeUpTo(Mission.EndConditionType type, int amount)
		{
			GameManager instance = SingletonBase<GameManager>.Instance;
			if(!RequirementsMatched())
				return;
			
			foreach (Mission.EndCondition cond in endConditions)
			{
				if (cond.type == type || (type == Mission.EndConditionType.AllWinConditions && cond.victoryCondition) || (type == Mission.EndConditionType.AllLossConditions && !cond.victoryCondition) || type == Mission.EndConditionType.AllConditions)
				{

					// Math.Max keeps progress from dropping: a condition at 4 that receives amount
					// 2 stays at 4.
					cond.amountComplete = Math.Max(cond.amountComplete, amount);
					if(cond.amountComplete >= cond.amountRequired)
					{
						// status is updated only after this check, so it still holds the previous
						// value here. Once status reaches requirement, later calls neither reset
						// nor complete again. Example: requirement 3 and status 2; a victory
						// condition reaching 3 calls Complete, and then status becomes 3.
						if(status < requirement)
						{
							if(!cond.victoryCondition)
							{
								// Reset zeroes every condition, but the loop carries on over the
								// remaining conditions.
								Reset();
							}
							else
							{
								Complete();
							}
						}
					}

					// status follows the last matching victory condition in the array.
					if(cond.victoryCondition)
						status = cond.amountComplete;
				}
			}
		}

		public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount)
		{
			GameManager instance = SingletonBase<GameManager>.Instance;
			if(!RequirementsMatched())
				return;
			
			foreach (Mission.EndCondition cond in endConditions)
			{
				if (cond.type == type || (type == Mission.EndConditionType.AllWinConditions && cond.victoryCondition) || (type == Mission.EndConditionType.AllLossConditions && !cond.victoryCondition) || type == Mission.EndConditionType.AllConditions)
				{
					// This adds to the total, so repeated calls accumulate.
					cond.amountComplete += amount;
					if(cond.amountComplete >= cond.amountRequired)
					{
						if(status < requirement)
						{
							if(!cond.victoryCondition)
							{
								Reset();
							}
							else
							{
								Complete();
							}
						}
					}

					if(cond.victoryCondition)
						status = cond.amountComplete;
				}
			}
		}

		private bool RequirementsMatched()
		{
			GameManager instance = SingletonBase<GameManager>.Instance;
			// A required id of 0 accepts any value; otherwise the current match value must be
			// equal.
			if(requiredArenaID != 0 && requiredArenaID != (int)SingletonBase<MatchSettings>.Instance.level)
				return false;

			if(requiredP1CarID != 0 && requiredP1CarID != SingletonBase<MatchSettings>.Instance.P1Car)
				return false;

			if(requiredP2CarID != 0 && requiredP2CarID != SingletonBase<MatchSettings>.Instance.P2Car)
				return false;

			// The AI flags have no wildcard and must match exactly.
			if(SingletonBase<MatchSettings>.Instance.p1AIOn != p1AIOn || SingletonBase<MatchSettings>.Instance.p2AIOn != p2AIOn)
				return false;

			// While a mission is active, progress counts only if allowMission is set.
			if (SingletonBase<MissionManager>.Instance.Mission != null && !allowMission)
				return false;

			return true;

		}

		private void Reset()
		{
			status = 0;
			foreach (Mission.EndCondition cond in endConditions)
			{
				cond.amountComplete = 0;
			}
		}

		private void Complete()
		{
			// Adds this instance itself to the pending popups and stores IdKey so the challenge is
			// recorded as done.
			SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(this);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.DailyChallengesCompleted++;
			SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Add(IdKey());
			SingletonBase<PlayerDataManager>.Instance.SaveGame();

			DailyChallengeUI UI = UnityEngine.Object.FindObjectOfType<DailyChallengeUI>();
			if(UI != null)
			{
				UI.ShowCompleted();
			}

			Debug.Log("Daily challenge " + descriptionKey + " completed");
		}
	}

}
