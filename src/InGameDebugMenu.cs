/*
 * A menu that exists only in debug builds; it can fill the current mission's end conditions or
 * grant coins, and in other builds it destroys itself on Awake.
 */
using UnityEngine;

public class InGameDebugMenu : MonoBehaviour {

	void Awake()
	{
		gameObject.SetActive(false);

		if (Debug.isDebugBuild)
		{
			Debug.Log("Enabling Debug menu");
			gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Destroying Debug menu");
			Destroy(gameObject);
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public void OnClickCompleteCurrentMission()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		if (mission != null)
		{
			foreach (Serializer.Mission.EndCondition cond in mission.EndConditions)
			{
				// Adds only what is still missing; for example, 10 required with 7 complete adds
				// 3.
				int amountToAchieve = cond.amountRequired - cond.amountComplete;
				if (amountToAchieve > 0)
				{
					SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(cond.type, amountToAchieve);
				}
			}
		}
	}

	public void OnClickGiveCoins()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		// Grants 60 coins times the reward multiplier, then saves so the grant persists.
		int coins = 60 * gman.GetRewardMultiplier();

		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(coins, Utils.CoinSinkOrSource.Debug);

		gman.PlayFlyingCoins(coins, true);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
}
