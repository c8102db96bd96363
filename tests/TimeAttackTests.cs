/*
 * Plays time attack runs through text commands and checks the run's private state by reflection.
 * StartRun boots the menu with a fresh data folder, sets up a time attack event, clicks through to
 * the time attack menu, forces the car choice, gives exactly one ticket, presses play and
 * dismisses the tutorial, then returns the running scene. The tests drive the run with hit and
 * wait commands and read the private fields timeAttackScore, state and energy. They cover a kill
 * scoring, fuel running out, the run ending during the preparation of the next phase, and fuel
 * pickups with the streak they start. Each test expects the command output to stay empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TimeAttackTests
{
	/// <summary>
	/// Reads a private instance field by name; a missing name makes GetField return null, and the
	/// call then throws.
	/// </summary>
	static object Get(object o, string field) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

	// A new player's run of the default time attack in the first car, started on its ticket.
	static TimeAttack.Mechanics.TimeAttackScene StartRun(StringWriter output)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var data = PlayerDataManager.Instance.PlayerData;
		// The event info has to be set before the menu opens, because the clicks below run on this
		// player data.
		data.TimeAttackInfo = new TimeAttackInfo { eventID = 1, missionID = 900 };
		// Each click gets a second of engine time, so the next menu is up before it is clicked.
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/TimeAttackMenu", "wait 1" }) {
			Commands.Run(line, output);
		}
		var menu = UnityEngine.Object.FindObjectOfType<MenuHandler>().timeAttackMenuObj.GetComponent<TimeAttackMenu>();
		// Setting the private selection skips the car picker: the run uses the ID of
		// CarContentInfoArray[3], cast to int.
		Set(menu, "_selectedCars", new[] { (int)SingletonBase<ResourceManagerMono>.Instance.CarContentInfoArray[3].ID });
		// With one ticket, the check below shows that play spent it: 1 becomes 0.
		data.eventCurrency = 1;
		menu.OnClickPlay();
		Commands.Run("wait 1", output);
		Commands.Run("click Canvas/TutorialButton", output);
		Assert.Equal(0, data.eventCurrency);
		// The scene component is found through the object named by Loader.SCENE_MANAGER_NAME;
		// finding it shows that the run really started.
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<TimeAttack.Mechanics.TimeAttackScene>();
		Assert.NotNull(scene);
		return scene;
	}

	[Fact]
	public void ATicketStartsTheRunAKillScoresAndTheRunEndsWhenFuelRunsOut()
	{
		var output = new StringWriter();
		var scene = StartRun(output);
		Assert.Equal("", output.ToString());
		Commands.Run("wait 3", output);
		// Single fails the test unless exactly one car matches, so these lines also check that
		// there is one enemy and one player.
		string enemy = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.AIControlled).name;
		string player = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).name;
		// The enemy's helmet is hit by the player's body: one kill, worth 200 points.
		Commands.Run("hit " + enemy + "/Helmet " + player + "/Body", output);
		Commands.Run("wait 0.1", output);
		Assert.Equal("", output.ToString());
		Assert.Equal(200, Get(scene, "timeAttackScore"));

		// Thirty seconds without fuel ends the run: energy drops below 0, the player's car dies
		// and the score stays at 200.
		Commands.Run("wait 30", output);
		Assert.Equal("TimeAttackFinished", Get(scene, "state").ToString());
		Assert.True((float)Get(scene, "energy") < 0f);
		Assert.False(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).alive);
		Assert.Equal(200, Get(scene, "timeAttackScore"));
	}

	[Fact]
	public void ARunThatEndsWhileTheNextPhaseIsPreparedStaysFinished()
	{
		var output = new StringWriter();
		var scene = StartRun(output);
		Commands.Run("wait 3", output);
		string enemy = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.AIControlled).name;
		string player = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).name;
		Commands.Run("hit " + enemy + "/Helmet " + player + "/Body", output);
		Commands.Run("wait 0.1", output);
		// The kill moves the run into PreparingNextPhase, the window this test targets.
		Assert.Equal("PreparingNextPhase", Get(scene, "state").ToString());

		// Emptying the fuel during that window has to finish the run, and after two seconds it
		// must not have been pulled back into play.
		Set(scene, "energy", 0f);
		Commands.Run("wait 2", output);
		Assert.Equal("", output.ToString());
		Assert.Equal("TimeAttackFinished", Get(scene, "state").ToString());
	}

	[Fact]
	public void ARunWhoseCarTakesFuelPickupsOutlastsTheStartEnergyAndAFullTankStartsTheStreak()
	{
		var output = new StringWriter();
		var scene = StartRun(output);
		string player = UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).name;
		// Four pickups, fifteen seconds apart, keep the car going for 60 seconds, twice the 30
		// seconds that ended the run without pickups.
		for (int i = 0; i < 4; i++) {
			Commands.Run("hit FuelPickUp(Clone) " + player + "/Body", output);
			Commands.Run("wait 15", output);
		}
		Assert.Equal("", output.ToString());
		Assert.NotEqual("TimeAttackFinished", Get(scene, "state").ToString());
		Assert.True(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).alive);

		// Past the overcharge line a pickup fills the tank: the streak keeps the player's helmet from a hit, and no pickup
		// is placed until it ends.
		Commands.Run("hit FuelPickUp(Clone) " + player + "/Body", output);
		Commands.Run("wait 0.5", output);
		// A second pickup half a second after the first tops the tank up past the overcharge line.
		Commands.Run("hit FuelPickUp(Clone) " + player + "/Body", output);
		Commands.Run("wait 1", output);
		Assert.True(scene.StreakActive);
		Assert.Null(GameObject.Find("FuelPickUp(Clone)"));
		string enemy = UnityEngine.Object.FindObjectsOfType<CarBehavior>().First(c => c.AIControlled).name;
		// The enemy's body hitting the player's helmet would kill the player, but the streak
		// blocks it.
		Commands.Run("hit " + enemy + "/Body " + player + "/Helmet", output);
		// Thirteen seconds later the streak has ended, the player is still alive and a pickup is
		// placed again.
		Commands.Run("wait 13", output);
		Assert.False(scene.StreakActive);
		Assert.True(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).alive);
		Assert.NotNull(GameObject.Find("FuelPickUp(Clone)"));
		Assert.Equal("", output.ToString());
	}
}
