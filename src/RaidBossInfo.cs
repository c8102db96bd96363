/*
 * The player's saved state of the current raid boss event, with the event's settings that
 * RemoteSettingsManager.FetchRaidBossInfo copies in: the boss's stages and their health, missions,
 * play costs and waiting times, the loot and the tickets. Beating a stage's boss moves to the next
 * stage, after its waiting time; beating the last one completes the event and starts it over.
 */
using System;

[Serializable]
public class RaidBossInfo
{
	public int eventID;
	public string Name;
	public int StageCount;
	public int[] RaidBossMissionIds = new int[0];
	public int[] RaidBossStageHealths = new int[0];
	public int[] WaitMinutesPerStage = new int[0];
	public int[] RaidBossPlayCostPerStage = new int[0];
	public int RaidBossInitialTickets;
	public int RaidBossAdTicketReward;
	public int RaidBossMinutesBetweenAds;
	public int LootCoins;
	public int LootCar;
	public int LootHelmet;

	public int stage;
	public int health;
	public int MaxHealth;
	public bool available;
	public DateTime bossAvailableTime;
	public DateTime ticketAdAvailableTime;
	public int completionCount;
	public bool lootCollected;
	public bool initialTicketsGiven;
	public int ticketsUsed;
	public bool analyticsSent;
	private int _lastCompletedStage;

	public bool EventCompleted {
		get { return completionCount > 0; }
	}

	public bool LootCollected {
		get { return lootCollected; }
		set { lootCollected = value; }
	}

	public int LastCompletedStage {
		get { return _lastCompletedStage; }
	}

	public int RaidBossPlayCost {
		get { return RaidBossPlayCostPerStage[stage]; }
	}

	public int Reward {
		get { return LootCoins; }
	}

	public void DecreaseHealth(int amount)
	{
		health = Math.Max(0, health - amount);
	}

	public void SetAvailable()
	{
		available = true;
	}

	/// <summary>
	/// Called when the stage's boss is beaten: the next stage's boss comes with full health after
	/// the stage's waiting time; after the last stage the event counts as completed once more and
	/// starts over from the first stage.
	/// </summary>
	public void ResetBossStatus()
	{
		_lastCompletedStage = stage;
		stage++;
		if (stage >= StageCount || stage >= RaidBossStageHealths.Length) {
			stage = 0;
			completionCount++;
		}
		if (RaidBossStageHealths.Length > stage) {
			health = RaidBossStageHealths[stage];
			MaxHealth = health;
		}
		available = false;
		IncreaseBossAvailableTime();
	}

	public void IncreaseBossAvailableTime()
	{
		int minutes = WaitMinutesPerStage.Length > stage ? WaitMinutesPerStage[stage] : 0;
		bossAvailableTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().AddMinutes(minutes);
	}

	public void IncreaseTicketAdAvailableTime()
	{
		ticketAdAvailableTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().AddMinutes(RaidBossMinutesBetweenAds);
	}
}
