/*
 * The root component of an arena prefab: its id, name key and theme, the settings the scenes read
 * (camera position, ground, sudden death, foreground, spawning rules), the car and minion spawn
 * points, and the arena's sudden death elements (children implementing ISuddenDeath), which are
 * invoked once when the round's sudden death timer runs out and retracted or stopped on request.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class Arena : MonoBehaviour
{
	public int id;
	public string nameKey;
	public LevelTheme theme;
	public GroundType groundType;
	public LevelCameraPosition cameraPosition = LevelCameraPosition.Default;
	public bool isFootballArena;
	public bool allowedInMultiplayer = true;
	public bool randomizeSpawnPositionsInMultiplayer;

	[Header("Spawning")]
	public Transform[] spawnPositions;
	public Transform[] minionSpawnPositions;
	public bool useMinionSpawnPoints;
	public bool onlySpawnAwayFromPlayer;
	public bool allowSpawningAbovePlayer;
	public GameObject ItemSpawnerHolder;
	public GameObject TimeAttackItemSpawns;

	[Header("Sudden death")]
	public SuddenDeathWater.WaterType suddenDeathWaterType;
	public float minWaterHeight;
	public float maxWaterHeight = 200f;
	public bool overrideSuddenDeathTime;
	public float suddenDeathTime;

	[Header("Foreground and effects")]
	public bool useForeground;
	public ArenaForeGroundID OverrideForeground = ArenaForeGroundID.None;
	public ParticleSystem[] arenaEffects;

	private bool _suddenDeathActive;

	public Vector3 SpawnPositionP1 {
		get { return GetSpawnPositionByIndex(0); }
	}

	public Vector3 SpawnPositionP2 {
		get { return GetSpawnPositionByIndex(1); }
	}

	public LevelTheme GetLevelType()
	{
		return theme;
	}

	public Vector3 GetSpawnPositionByIndex(int index)
	{
		return spawnPositions[index].position;
	}

	/// <summary>
	/// The spawn points that no sudden death element covers, in their inspector order.
	/// </summary>
	public List<Vector3> GetFreeSpawnPositions()
	{
		return GetFreePositions(spawnPositions);
	}

	public List<Vector3> GetFreeMinionSpawnPositions()
	{
		return GetFreePositions(minionSpawnPositions);
	}

	private List<Vector3> GetFreePositions(Transform[] points)
	{
		List<Vector3> positions = new List<Vector3>();
		foreach (Transform point in points) {
			positions.Add(point.position);
		}
		foreach (ISuddenDeath suddenDeath in GetComponentsInChildren<ISuddenDeath>()) {
			positions = suddenDeath.GetFreeSpawnPositions(positions);
		}
		return positions;
	}

	/// <summary>
	/// Once the timer has run out, invokes every sudden death element and returns their types;
	/// until a retract, later calls invoke nothing and return an empty list.
	/// </summary>
	public List<SuddenDeathType> TryActivateSuddenDeath(float timer)
	{
		List<SuddenDeathType> activated = new List<SuddenDeathType>();
		if (timer > 0f || _suddenDeathActive) {
			return activated;
		}
		_suddenDeathActive = true;
		foreach (ISuddenDeath suddenDeath in GetComponentsInChildren<ISuddenDeath>()) {
			suddenDeath.Invoke();
			activated.Add(suddenDeath.GetSuddenDeathType());
		}
		return activated;
	}

	public void RetractSuddenDeath(bool fastRetract = false)
	{
		_suddenDeathActive = false;
		foreach (ISuddenDeath suddenDeath in GetComponentsInChildren<ISuddenDeath>()) {
			suddenDeath.Retract(fastRetract);
		}
	}

	public void StopSuddenDeath()
	{
		foreach (ISuddenDeath suddenDeath in GetComponentsInChildren<ISuddenDeath>()) {
			suddenDeath.Stop();
		}
	}

	public void PlayArenaEffects()
	{
		foreach (ParticleSystem effect in arenaEffects) {
			effect.Play();
		}
	}
}
