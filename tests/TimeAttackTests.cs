using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TimeAttackTests
{
	static object Get(object o, string field) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

	[Fact]
	public void ATicketStartsTheRunAKillScoresAndTheRunEndsWhenFuelRunsOut()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var output = new StringWriter();
		var data = PlayerDataManager.Instance.PlayerData;
		data.TimeAttackInfo = new TimeAttackInfo { eventID = 1, missionID = 900 };
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/TimeAttackMenu", "wait 1" }) {
			Commands.Run(line, output);
		}
		var menu = UnityEngine.Object.FindObjectOfType<MenuHandler>().timeAttackMenuObj.GetComponent<TimeAttackMenu>();
		Set(menu, "_selectedCars", new[] { (int)SingletonBase<ResourceManagerMono>.Instance.CarContentInfoArray[3].ID });
		data.eventCurrency = 1;
		menu.OnClickPlay();
		Commands.Run("wait 1", output);
		Commands.Run("click Canvas/TutorialButton", output);
		Assert.Equal(0, data.eventCurrency);
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<TimeAttack.Mechanics.TimeAttackScene>();
		Assert.NotNull(scene);
		Assert.Equal("", output.ToString());
		Commands.Run("wait 3", output);
		string enemy = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.AIControlled).name;
		string player = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).name;
		Commands.Run("hit " + enemy + "/Helmet " + player + "/Body", output);
		Commands.Run("wait 0.1", output);
		Assert.Equal("", output.ToString());
		Assert.Equal(200, Get(scene, "timeAttackScore"));

		Commands.Run("wait 30", output);
		Assert.Equal("TimeAttackFinished", Get(scene, "state").ToString());
		Assert.True((float)Get(scene, "energy") < 0f);
		Assert.False(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).alive);
		Assert.Equal(200, Get(scene, "timeAttackScore"));
	}
}
