/*
 * Spawns a boss's minions: one copy of the minion prefab at each spawn point, parented to the
 * level so that they go with it.
 */
using UnityEngine;

public class MinionSpawner : MonoBehaviour
{
	public GameObject minionPrefab;
	public Transform[] spawnPoints;

	public void SpawnMinions()
	{
		Arena level = FindObjectOfType<Arena>();
		foreach (Transform point in spawnPoints) {
			GameObject minion = Instantiate(minionPrefab, point.position, Quaternion.identity);
			if (level != null) {
				minion.transform.SetParent(level.transform);
			}
		}
	}
}
