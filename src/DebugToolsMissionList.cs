/*
 * The debug panel's mission tab: it shows a toggle button for every mission of the chosen pool
 * (the first pool until one is chosen), each showing whether the mission is completed.
 */
using QuameLio;
using Serializer;
using UnityEngine;

public class DebugToolsMissionList : MonoBehaviour
{
	public DebugToolsContentButton buttonPrefab;
	public Transform content;

	private MissionPool _pool;

	public void ShowPool(MissionPool pool)
	{
		_pool = pool;
		Reload();
	}

	public void Reload()
	{
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}
		var pools = SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools;
		if (_pool == null && pools != null && pools.Count > 0)
		{
			_pool = (MissionPool)pools[0];
		}
		if (_pool == null || _pool.missions == null)
		{
			return;
		}
		foreach (RuntimeMission mission in _pool.missions)
		{
			Instantiate(buttonPrefab, content).InitContentButton(mission);
		}
	}
}
