/*
 * The ring of stadium cards on the mission pool screen, one per saved mission pool. A card is
 * built from the pool's scrollViewItemPrefabName resource and carries a MissionPoolItem. The card
 * in the middle is the current pool; selecting it sets the screen's title and shows the play
 * button for an opened stadium or the unlock button, price and lock info for a locked one.
 */
using System.Collections.Generic;
using System.Linq;
using Serializer;
using UnityEngine;

public class MissionPoolRingView : ScrollViewBehavior
{
	public MissionPoolMenu menu;

	List<MissionPool> _pools = new List<MissionPool>();
	readonly Dictionary<int, GameObject> _cards = new Dictionary<int, GameObject>();

	public MissionPool CurrentPool
	{
		get { return _pools[CurrentItem]; }
	}

	public override void CreateList()
	{
		_pools = SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools.Cast<MissionPool>().ToList();
		itemCount = _pools.Count;
		OnItemSelected -= PoolSelected;
		OnItemSelected += PoolSelected;
		CurrentItem = 0;
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject card;
		if (!_cards.TryGetValue(index, out card) && loadIfNotInCache && index >= 0 && index < _pools.Count)
		{
			card = (GameObject)Instantiate(Resources.Load(_pools[index].scrollViewItemPrefabName), transform, false);
			MissionPoolItem item = card.GetComponent<MissionPoolItem>() ?? card.AddComponent<MissionPoolItem>();
			item.pool = _pools[index];
			item.Refresh();
			_cards[index] = card;
		}
		return card;
	}

	public override void ObjectHidden(GameObject item)
	{
	}

	void PoolSelected(GameObject item, ScrollViewBehavior sender)
	{
		RefreshButtons(CurrentPool);
	}

	public void RefreshButtons(MissionPool pool)
	{
		bool opened = pool.lockOpened;
		menu.titleText.text = SingletonBase<LocalizationManager>.Instance.GetString(pool.nameKey);
		menu.playButton.gameObject.SetActive(opened);
		menu.playButtonMiddle.SetActive(opened);
		menu.unlockButton.gameObject.SetActive(!opened);
		menu.unlockButtonMiddle.SetActive(!opened);
		menu.lockedInfo.SetActive(!opened);
		menu.unlockButton.interactable = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys >= pool.unlockPrice;
		menu.unlockPriceLabel.text = pool.unlockPrice.ToString();
		menu.unlockButtonPriceLabel.text = pool.unlockPrice.ToString();
	}
}
