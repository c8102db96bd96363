/*
 * Checks the fighting demo behind the menu. It starts with two AI cars in King of the Hill. A hit
 * removes car 1, which stays under the arena. Car 2 is left alone briefly, then a new player-1 car
 * appears, and the save file's bytes stay the same. Cars orders the cars by player number so index
 * 0 is player 1. A second test lets the demo run 60 units unattended and requires between two cars
 * and as many cars as the arena has spawn points.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DemoBattleTests
{
	static CarBehavior[] Cars() => UnityEngine.Object.FindObjectsOfType<CarBehavior>().OrderBy(c => c.GetPlayer()).ToArray();

	[Fact]
	public void TheMenuDemoRemovesAHitCarAndRespawnsOneWithoutSaving()
	{
		string folder = Directory.CreateTempSubdirectory().FullName, save = Path.Combine(folder, "gamedatau");
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BackgroundScene>();
		// The save bytes are taken right after the menu loads, and the final assertion compares
		// them, so any save written by the demo fails the test.
		byte[] saved = File.ReadAllBytes(save);
		Assert.True(MatchSettings.Instance.demoMode);
		Assert.Equal(Utils.GameMode.Koth, MatchSettings.Instance.gameMode);
		CarBehavior[] cars = Cars();
		Assert.Equal(new[] { 1, 2 }, cars.Select(c => c.GetPlayer()));
		Assert.All(cars, c => Assert.True(c.AIControlled && c.alive));
		Assert.All(cars, c => Assert.Contains(c.name.Replace("(Clone)", ""), scene.sceneCars.Select(id => "Car" + (int)id)));
		Assert.NotEqual(cars[0].name, cars[1].name);

		var output = new StringWriter();
		Commands.Run("hit " + cars[0].name + "/Helmet " + cars[1].name + "/Body", output);
		// After 0.1 the hit car is dead but still parented under the arena. The round is not over.
		Commands.Run("wait 0.1", output);
		Assert.Equal("", output.ToString());
		Assert.False(cars[0].alive);
		Assert.Equal("Arena7(Clone)", cars[0].transform.parent.name);
		Assert.True(cars[1].alive);
		Assert.False(scene.roundOver);

		Commands.Run("wait 1", output);
		Assert.Equal(new[] { cars[1] }, Cars().Where(c => c.alive));
		// A further 1.5 (2.5 in all) brings in a new player-1 car in place of the dead one.
		Commands.Run("wait 1.5", output);
		CarBehavior[] now = Cars();
		Assert.Equal(2, now.Length);
		Assert.DoesNotContain(cars[0], now);
		Assert.Equal(1, now[0].GetPlayer());
		Assert.True(now[0].AIControlled && now[0].alive && cars[1].alive);
		Assert.Equal(saved, File.ReadAllBytes(save));
	}

	[Fact]
	public void TheMenuDemoLeftAloneHoldsNoMoreCarsThanItsSpawnPoints()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Commands.Run("wait 60", new StringWriter());
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BackgroundScene>();
		Assert.InRange(Cars().Length, 2, scene.Level.spawnPositions.Length);
	}
}
