/*
 * Runs engine scenes and managers built by GameSetup helpers. The tests cover a manager that
 * survives scene loads, a mission completed by counting and then rewarded, and a first-run save
 * read back after Reboot. Template builds each MissionTemplate in code. The Engine collection
 * keeps these tests from running at the same time as others that share the engine, and Dispose
 * calls Stop after each test.
 */
using System;
using static GameSetup;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

[Collection("Engine")]
public class MissionTests : IDisposable
{
	public void Dispose() => Stop();

	/// <summary>
	/// The template is named mission_&lt;id&gt;, and every template pays 50 coins and 3 keys, the
	/// amounts the reward test expects.
	/// </summary>
	static MissionTemplate Template(int id, params Serializer.Mission.EndCondition[] conditions)
	{
		var template = ScriptableObject.CreateInstance<MissionTemplate>();
		template.id = id;
		template.missionName = "mission_" + id;
		template.endConditions = conditions;
		template.rewards = new[] { new Reward(Utils.RewardType.Coins, 50), new Reward(Utils.RewardType.Keys, 3) };
		return template;
	}

	[Fact]
	public void SecondCopyOfAManagerGivesWayAndTheFirstSurvivesTheLoad()
	{
		Start();
		// Every load of Menu creates an AudioManager, so returning to Menu makes a second copy.
		// The asserts below show that the copy gives way to the first.
		Engine.RegisterScene("Menu", () => new GameObject("AudioManager", typeof(AudioManager)));
		Engine.RegisterScene("Game", () => new GameObject("Arena"));
		SceneManager.LoadScene("Menu");
		Engine.Step();
		AudioManager first = AudioManager.instance;
		Assert.NotNull(first);
		Assert.Same(first, AudioManager.Instance);

		SceneManager.LoadScene("Game");
		Engine.Step();
		SceneManager.LoadScene("Menu");
		Engine.Step();

		Assert.Same(first, AudioManager.Instance);
		// One AudioManager remains, the first, and it has a single AudioSource that is still
		// playing.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
		Assert.Single(first.GetComponents<AudioSource>());
		Assert.True(first.GetComponent<AudioSource>().isPlaying);
		AssertNoException();
	}

	[Fact]
	public void CountingCompletesTheMissionAndTheRewardReachesThePlayer()
	{
		Start();
		// Mission 1 ends after two WinRounds, while the second template has no end conditions.
		Managers(Template(1, new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, 2)), Template(2));
		Engine.Run(3);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		MissionManager missions = MissionManager.Instance;
		// The first mission of pool 0 becomes the current mission that the counting below
		// advances.
		MissionPool classic = (MissionPool)data.missionPools[0];
		missions.SetUp(classic.missions[0]);

		missions.IncreaseConditionTypeBy(Utils.EndConditionType.WinRounds);
		Assert.False(missions.IsCurrentlyComplete());
		missions.IncreaseConditionTypeBy(Utils.EndConditionType.WinRounds);
		Assert.True(missions.IsCurrentlyComplete());

		// The screen stays inactive until its fields are wired, so when it is activated its normal
		// reward text already reads 50.
		var screen = new GameObject("ChooseMissionReward");
		screen.SetActive(false);
		var reward = screen.AddComponent<ChooseMissionReward>();
		reward.normalRewardParent = new GameObject("Normal", typeof(RectTransform)).GetComponent<RectTransform>();
		reward.doubleRewardParent = new GameObject("Double");
		reward.doubleRewardCoffin = new GameObject("Coffin", typeof(RectTransform)).GetComponent<RectTransform>();
		reward.sparklePrefab = Engine.Prefab("Sparkle");
		reward.sparklePrefab.AddComponent<RectTransform>();
		reward.normalRewardText = new GameObject("NormalText").AddComponent<Text>();
		reward.doubleRewardText = new GameObject("DoubleText").AddComponent<Text>();
		reward.topic = new GameObject("Topic").AddComponent<Text>();
		bool closed = false;
		reward.NormalCallback = () => closed = true;
		screen.SetActive(true);
		Assert.Equal("50", reward.normalRewardText.text);
		// Taking the normal reward calls NormalCallback, pays 50 coins and 3 keys, marks mission 1
		// done and raises missionsUnlocked to 2.
		reward.OnClickNormalReward();

		Assert.True(closed);
		Assert.Equal(50, data.coins);
		Assert.Equal(3, data.keys);
		Assert.True(missions.IsMissionCompleted(1));
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.Contains(1, classic.finishedMissionIds);
		AssertNoException();
	}

	[Fact]
	public void NewPlayersSaveIsWrittenAndLoadedBack()
	{
		Start();
		Managers(Template(1));
		Engine.Run(3);
		Assert.True(PlayerDataManager.Instance.FirstRun);
		// A completed mission and 120 coins from a first run must both survive Reboot. After it
		// the save is no longer a first run and still holds the starting cars.
		MissionManager.Instance.CompleteMission(1);
		PlayerDataManager.Instance.PlayerData.AddCoins(120, CoinSinkOrSource.MissionReward);

		Reboot(Template(1));

		Assert.False(PlayerDataManager.Instance.FirstRun);
		Assert.Equal(120, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Subset(PlayerDataManager.Instance.PlayerData.openCarIds, new System.Collections.Generic.HashSet<int>(GlobalConstants.startCars));
		Assert.True(MissionManager.Instance.IsMissionCompleted(1));
		AssertNoException();
	}
}
