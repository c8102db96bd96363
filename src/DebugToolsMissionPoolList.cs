/*
 * The debug panel's list of mission pools: Reload rebuilds one button per pool in the player
 * data, named by the pool, and a tap shows that pool's missions in the mission list.
 */
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class DebugToolsMissionPoolList : MonoBehaviour
{
	public Button poolButtonPrefab;
	public Transform content;
	public DebugToolsMissionList missionList;

	public void Reload()
	{
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}
		foreach (MissionPool pool in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
		{
			MissionPool shownPool = pool;
			Button button = Instantiate(poolButtonPrefab, content);
			button.GetComponentInChildren<Text>(true).text = pool.nameKey != null ? SingletonBase<LocalizationManager>.Instance.GetString(pool.nameKey) : pool.id.ToString();
			button.onClick.AddListener(() => missionList.ShowPool(shownPool));
		}
	}
}
