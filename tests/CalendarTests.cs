using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Serializer;
using Xunit;

// Campaign missions from the mission pools, and the superstar and event calendars' days, played through the host.
public class CalendarTests
{
	static string Car(bool ai) => UnityEngine.Object.FindObjectsOfType<HelmetBehavior>().Single(h => h.GetComponentInParent<CarBehavior>().AIControlled == ai).transform.parent.name;

	static StringWriter output;

	// A new player who owns enough cars for the given level.
	static void Start(int level)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		output = new StringWriter();
		GameManager gman = GameManager.Instance;
		foreach (int id in new[] { 2, 3, 4, 19 }) {
			gman.GetCar(id).rarity = Rarity.Legendary;
			PlayerDataManager.Instance.PlayerData.openCarIds.Add(id);
		}
		gman.RefreshPlayerLevel();
		Assert.True(gman.PlayerLevel >= level);
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
	}

	[Fact]
	public void AMissionWonFromThePoolMenuIsSavedAsCompletedWithItsReward()
	{
		Start(2);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/missionButton", "wait 1",
			"click MissionPoolMenu/playButton", "wait 1", "click MissionMenu/Play", "wait 2", "click Canvas/TutorialButton", "wait 1");
		Assert.Equal(20001, MissionManager.Instance.Mission.MissionID);
		int coins = data.coins;
		for (int round = 0; round < 5; round++) {
			Play("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", "wait 5");
		}
		Assert.True(GameObject.Find("missionCompleteBar").activeInHierarchy);
		int matchCoins = data.coins - coins;

		Play("click missionCompleteBar/NormalReward", "wait 2");

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(MissionManager.Instance.IsMissionCompleted(20001));
		Assert.Equal(coins + matchCoins + 50, data.coins);
		Assert.Equal(5, data.keys);
		var classic = (MissionPool)data.missionPools[0];
		Assert.Contains(20001, classic.finishedMissionIds);
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.True(GameObject.Find("Canvas/MissionMenu").activeSelf);
	}
}
