/*
 * A stadium card on the mission pool ring: shows the stadium's localized name and how many of its
 * missions are done, with the lock shown until the stadium is opened.
 */
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class MissionPoolItem : MonoBehaviour
{
	public MissionPool pool;
	public Text nameText;
	public Text progressText;
	public GameObject lockObject;

	public void Refresh()
	{
		if (nameText != null) nameText.text = SingletonBase<LocalizationManager>.Instance.GetString(pool.nameKey);
		if (progressText != null) progressText.text = pool.finishedMissionIds.Count + "/" + (pool.missions == null ? 0 : pool.missions.Count);
		if (lockObject != null) lockObject.SetActive(!pool.lockOpened);
	}
}
