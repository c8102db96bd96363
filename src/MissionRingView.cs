/*
 * The ring of mission cards of the selected stadium, normal or hardcore. Each card is built from
 * missionCardPrefab when it first comes into view and shows the mission's localized name and
 * number, greyed while the mission is locked and ticked once completed. The card in the middle is
 * the selected one: it becomes MissionManager's current mission. The cards are rebuilt for the
 * current stadium each time the ring is shown. ALL_MISSIONS_OPEN (debug tools) lets locked
 * missions be played.
 */
using System.Collections.Generic;
using System.Linq;
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class MissionRingView : ScrollViewBehavior
{
	public static bool ALL_MISSIONS_OPEN;

	public GameObject missionCardPrefab;
	public bool hardcoreMissionsOn;

	List<RuntimeMission> _missions = new List<RuntimeMission>();
	readonly Dictionary<int, GameObject> _cards = new Dictionary<int, GameObject>();

	public override void CreateList()
	{
		foreach (GameObject card in _cards.Values)
		{
			Destroy(card);
		}
		_cards.Clear();
		MissionPool pool = SingletonBase<GameManager>.Instance.CurrentMissionPool;
		List<RuntimeMission> missions = pool != null && pool.missions != null ? pool.missions : new List<RuntimeMission>();
		_missions = hardcoreMissionsOn ? missions.Where(m => m.HardcoreVersion != null).Select(m => m.HardcoreVersion).ToList() : missions;
		itemCount = _missions.Count;
		OnItemSelected -= MissionSelected;
		OnItemSelected += MissionSelected;
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject card;
		if (!_cards.TryGetValue(index, out card) && loadIfNotInCache && index >= 0 && index < _missions.Count)
		{
			RuntimeMission mission = _missions[index];
			card = Instantiate(missionCardPrefab, transform, false);
			Text[] texts = card.GetComponentsInChildren<Text>(true);
			texts[0].text = SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
			if (texts.Length > 1) texts[1].text = (index + 1).ToString();
			bool locked = !ALL_MISSIONS_OPEN && SingletonBase<GameManager>.Instance.IsMissionLocked(mission.MissionID);
			foreach (Graphic graphic in card.GetComponentsInChildren<Graphic>(true))
			{
				graphic.color = locked ? Color.gray : Color.white;
			}
			if (SingletonBase<MissionManager>.Instance.IsMissionCompleted(mission.MissionID)) texts[0].text += " \u2713";
			_cards[index] = card;
		}
		return card;
	}

	public override void ObjectHidden(GameObject item)
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Rebuild();
	}

	void Rebuild()
	{
		CreateList();
		ItemCountChanged();
		Refresh();
	}

	void MissionSelected(GameObject item, ScrollViewBehavior sender)
	{
		SelectCurrent();
	}

	void SelectCurrent()
	{
		if (CurrentItem < _missions.Count)
		{
			SingletonBase<MissionManager>.Instance.SetUp(_missions[CurrentItem]);
		}
	}

	public void RefreshCards()
	{
		Rebuild();
		CurrentItem = 0;
		SelectCurrent();
	}

	public void RefreshCardsWithoutMovingToBeginning()
	{
		Rebuild();
		CurrentItem = CurrentItem;
		SelectCurrent();
	}

	/// <summary>
	/// Scrolls to the last mission the player may play.
	/// </summary>
	public void MoveToLastOpenMission()
	{
		int last = 0;
		for (int i = 0; i < _missions.Count; i++)
		{
			if (ALL_MISSIONS_OPEN || !SingletonBase<GameManager>.Instance.IsMissionLocked(_missions[i].MissionID)) last = i;
		}
		GoToItem(last);
	}
}
