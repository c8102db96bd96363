/*
 * The player's lifetime statistics kept in the save file: games played and won by mode, helmets
 * smashed and how, missions and challenges completed, the running King of the Hill average, play
 * time, app sessions, and per car how often it was played and how often it beat the player
 * (its "nemesis" count).
 */
using System;
using Utils;

namespace Serializer
{
	[Serializable]
	public class Statistics
	{
		public int GamesPlayed1PScore;
		public int GamesPlayed2PScore;
		public int GamesWon1PScore;
		public int gamesPlayed1PKot;
		public float KotAverageScore;
		public int FlawlessVictories;
		public int HelmetSmashed;
		public int UnicornsKilled;
		public int Headshots;
		public int KilledByMeteor;
		public int KilledByWater;
		public int missionCompleted;
		public int superstarMissionCompleted;
		public int HardcoreMissionCompleted;
		public int DailyChallengesCompleted;
		public float TotalPlayTimeHours;
		public int sessionCount;
		public SerializableDictionary<int, int> carPlayTimes = new SerializableDictionary<int, int>();
		public SerializableDictionary<int, int> nemesisKills = new SerializableDictionary<int, int>();

		public int GamesPlayed1PKot
		{
			get { return gamesPlayed1PKot; }
			set { gamesPlayed1PKot = value; }
		}

		public int MissionCompleted
		{
			get { return missionCompleted; }
			set { missionCompleted = value; }
		}

		public int SuperStarMissionCompleted
		{
			get { return superstarMissionCompleted; }
			set { superstarMissionCompleted = value; }
		}

		public int GetSessionCount()
		{
			return sessionCount;
		}

		public void IncreaseSessionCount()
		{
			sessionCount++;
		}

		public void IncreasePlayTimesToCar(int carId)
		{
			Increase(carPlayTimes, carId);
		}

		public void AddKillToNemesis(int carId)
		{
			Increase(nemesisKills, carId);
		}

		private static void Increase(SerializableDictionary<int, int> counts, int key)
		{
			int count;
			counts.TryGetValue(key, out count);
			counts[key] = count + 1;
		}
	}
}
