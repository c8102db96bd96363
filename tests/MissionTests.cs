using System;
using System.IO;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

[Collection("Engine")]
public class MissionTests : IDisposable
{
	static readonly TextWriter stderr = Console.Error;
	static readonly StringWriter log = new StringWriter();

	public void Dispose() => Console.SetError(stderr);

	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	static void Start()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		log.GetStringBuilder().Clear();
		Console.SetError(log);
	}

	static MissionTemplate Template(int id, params Serializer.Mission.EndCondition[] conditions)
	{
		var template = ScriptableObject.CreateInstance<MissionTemplate>();
		template.id = id;
		template.missionName = "mission_" + id;
		template.endConditions = conditions;
		template.rewards = new[] { new Reward(Utils.RewardType.Coins, 50), new Reward(Utils.RewardType.Keys, 3) };
		return template;
	}

	static MissionLayout Layout(MissionPoolType stadium, params MissionTemplate[] missions)
	{
		var layout = ScriptableObject.CreateInstance<MissionLayout>();
		Set(layout, "_stadiumType", stadium);
		Set(layout, "_missions", missions);
		layout.UnlockAmountForChests = new int[0];
		layout.ChestMissions = new MissionTemplate[0];
		return layout;
	}

	// The managers of the first scene (PlayerDataManager starts first), with the given missions in the classic stadium.
	static void Managers(params MissionTemplate[] classic)
	{
		var content = ScriptableObject.CreateInstance<ContentInfoReferences>();
		var stadiums = new MissionLayout[8];
		for (int i = 0; i < stadiums.Length; i++) stadiums[i] = Layout((MissionPoolType)i, i == 0 ? classic : new MissionTemplate[0]);
		Set(content, "_stadiumLayouts", stadiums);
		Set(content, "_calendarLayouts", new MissionLayout[0]);
		Engine.SetExecutionOrder(typeof(PlayerDataManager), -200);
		Engine.SetExecutionOrder(typeof(GameManager), -100);
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("RemoteSettingsManager", typeof(RemoteSettingsManager));
		Set(new GameObject("ResourceManager", typeof(ResourceManagerMono)).GetComponent<ResourceManagerMono>(), "_contentInfoReferencesAsset", content);
		new GameObject("PlayerDataManager", typeof(PlayerDataManager));
		new GameObject("MissionManager", typeof(MissionManager));
		new GameObject("LocalizationManager", typeof(LocalizationManager));
		new GameObject("AdsHelper", typeof(AdsHelper));
	}

	static void AssertNoException() => Assert.False(log.ToString().Contains("Exception: "), log.ToString());

	[Fact]
	public void SecondCopyOfAManagerGivesWayAndTheFirstSurvivesTheLoad()
	{
		Start();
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
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
		Assert.Single(first.GetComponents<AudioSource>());
		Assert.True(first.GetComponent<AudioSource>().isPlaying);
		AssertNoException();
	}

	[Fact]
	public void CountingCompletesTheMissionAndTheRewardReachesThePlayer()
	{
		Start();
		Managers(Template(1, new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, 2)), Template(2));
		Engine.Run(3);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		MissionManager missions = MissionManager.Instance;
		MissionPool classic = (MissionPool)data.missionPools[0];
		missions.SetUp(classic.missions[0]);

		missions.IncreaseConditionTypeBy(Utils.EndConditionType.WinRounds);
		Assert.False(missions.IsCurrentlyComplete());
		missions.IncreaseConditionTypeBy(Utils.EndConditionType.WinRounds);
		Assert.True(missions.IsCurrentlyComplete());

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
		MissionManager.Instance.CompleteMission(1);
		PlayerDataManager.Instance.PlayerData.AddCoins(120, CoinSinkOrSource.MissionReward);

		string folder = Application.persistentDataPath;
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Managers(Template(1));
		Engine.Run(3);

		Assert.False(PlayerDataManager.Instance.FirstRun);
		Assert.Equal(120, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Subset(PlayerDataManager.Instance.PlayerData.openCarIds, new System.Collections.Generic.HashSet<int>(GlobalConstants.startCars));
		Assert.True(MissionManager.Instance.IsMissionCompleted(1));
		AssertNoException();
	}
}
