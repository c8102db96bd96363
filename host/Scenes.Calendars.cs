/*
 * The calendars' and campaign missions' scene data: the mission pool screen with its ring of stadium
 * cards, the mission screen with its ring of mission cards, the superstar and event calendar screens
 * (a CalendarController over six weeks of day slots and the daily mission card with its replay
 * cards), the mission reward on the game's end screen, and the missions they play: stadium missions
 * won by winning the match, by surviving a time or by collecting items, and a calendar layout for each month around today.
 */
using System;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static partial class Scenes
{
	/// <summary>
	/// Prefab names of the mission pool ring's stadium cards; CalendarsResources registers each one
	/// as "Menus/" plus its name, for example "Menus/PoolAliens".
	/// </summary>
	static readonly string[] poolCards = { "PoolClassic", "PoolAliens", "PoolMotordrome", "PoolHalloween", "PoolChristmas", "PoolDinosaurs", "PoolRobots", "PoolSummer" };

	/// <summary>
	/// Wires the mission pool screen, the mission selection screen and the two calendar screens
	/// onto the objects that the MenuHandler already holds.
	/// </summary>
	static partial void CalendarsMenu(GameObject canvas, MenuHandler handler)
	{
		MissionPoolMenu pools = handler.missionMenuObj.GetComponent<MissionPoolMenu>();
		MissionPoolRingView poolRing = pools.ringView;
		// DestroyImmediate removes the object that the ring's menu field pointed at right away,
		// and the next line points the ring at the pool screen's own MissionPoolMenu instead.
		UnityEngine.Object.DestroyImmediate(poolRing.menu.gameObject);
		poolRing.menu = pools;
		poolRing.inputControlEnabled = true;
		pools.playButton.onClick.AddListener(pools.EnterSelectedMissionPool);
		pools.unlockButton.onClick.AddListener(pools.UnlockSelectedMissionPool);
		Back(pools.gameObject, typeof(MenuButton));

		MissionMenu missions = handler.missionSelectionMenuObj.GetComponent<MissionMenu>();
		// The mission ring is added to the scroll view's object, and its card prefab gets the Name
		// and Number texts.
		MissionRingView missionRing = missions.scrollViewMissions.gameObject.AddComponent<MissionRingView>();
		missionRing.missionCardPrefab = Engine.Prefab("MissionCard");
		Child(missionRing.missionCardPrefab, "Name", typeof(Text));
		Child(missionRing.missionCardPrefab, "Number", typeof(Text));
		missionRing.inputControlEnabled = true;
		Child(missions.gameObject, "Play", typeof(SoundButton)).GetComponent<Button>().onClick.AddListener(missions.PlaySelectedMission);
		missions.normalModeButton.onClick.AddListener(missions.showNormalMissions);
		missions.hardcoreModeButton.onClick.AddListener(missions.showHardcoreMissions);
		Back(missions.gameObject, typeof(MissionMenuButton));

		// Both calendars share the same builder; only the slot component differs, and event slots
		// also get ticket parts further down.
		Calendar(handler.superstarStadiumMenuObj, CalendarType.SuperStar, typeof(DACalendarSlot));
		Calendar(handler.eventCalendarObj, CalendarType.Event, typeof(DAEventCalendarSlot));
	}

	/* The screen's back button. */
	static void Back(GameObject screen, Type type)
	{
		// The cast needs type to be MenuButton or a subclass such as MissionMenuButton; any other
		// type throws InvalidCastException.
		var back = (MenuButton)Child(screen, "Back", typeof(SoundButton), type).GetComponent(type);
		back.isBackButton = true;
		back.GetComponent<Button>().onClick.AddListener(back.Transition);
	}

	/* A calendar screen: six weeks of day slots under "Days" and the mission card over them. */
	static void Calendar(GameObject screen, CalendarType type, Type slotType)
	{
		// The screen is left inactive, so the calendar and the card built below start hidden until
		// something activates the screen.
		screen.SetActive(false);
		CalendarController calendar = screen.AddComponent<CalendarController>();
		calendar.calendarType = type;
		Back(screen, typeof(MenuButton));
		GameObject days = Child(screen, "Days");
		GameObject chest = Engine.Prefab("CalendarChest");
		Fill(chest.AddComponent<CalendarSlotChest>());
		// 42 cells are six weeks of seven days, named Slot0 to Slot41 under Days.
		for (int i = 0; i < 42; i++) {
			GameObject cell = Child(days, "Slot" + i, typeof(Image), typeof(SoundButton));
			GameObject face = Child(cell, "Face");
			// slotType must derive from DACalendarSlot for this cast to succeed;
			// DAEventCalendarSlot passes, which the check further down relies on.
			var slot = (DACalendarSlot)cell.AddComponent(slotType);
			slot.dateLabel = Child(face, "Date", typeof(Text)).GetComponent<Text>();
			slot.statusIcon = Child(face, "Status", typeof(Image)).GetComponent<Image>();
			slot.missionThemeIcon = Child(face, "Theme", typeof(Image)).GetComponent<Image>();
			// All 42 slots share this one chest prefab.
			slot.ChestSlot = chest;
			// One sprite pair per rarity, named after it, for example "SlotRare" and
			// "SlotSelectedRare".
			slot.slotSprites = new[] { Rarity.Common, Rarity.Rare, Rarity.Legendary }.Select(r => new DACalendarSlotSprites {
				rarity = r, defaultSprite = new Sprite { name = "Slot" + r }, selectedSprite = new Sprite { name = "SlotSelected" + r } }).ToArray();
			// slotComponentIcons is non-public, so its type is read by reflection and an instance
			// is built and filled. Because set is held as an object, setting checkMark and
			// videoLock works whether that type is a class or a struct, since a boxed struct is
			// changed in place before it is stored.
			FieldInfo icons = typeof(DACalendarSlot).GetField("slotComponentIcons", BindingFlags.Instance | BindingFlags.NonPublic);
			object set = Activator.CreateInstance(icons.FieldType);
			icons.FieldType.GetField("checkMark").SetValue(set, new Sprite { name = "CheckMark" });
			icons.FieldType.GetField("videoLock").SetValue(set, new Sprite { name = "VideoLock" });
			icons.SetValue(slot, set);
			if (slot is DAEventCalendarSlot) {
				// Each pair is a field name and a component type: the child is named after the
				// field, carries that component, and the component is assigned to the field.
				foreach (var part in new[] { ("ticketPriceText", typeof(Text)), ("ticketImage", typeof(Image)), ("ticketBase", typeof(Image)) }) {
					Set(slot, part.Item1, Child(face, part.Item1, part.Item2).GetComponent(part.Item2));
				}
			}
			Fill(slot);
		}
		GameObject cardObj = Child(screen, "DailyMissionCard");
		cardObj.SetActive(false);
		DailyMissionCard card = cardObj.AddComponent<DailyMissionCard>();
		// An event calendar keeps Event, while the superstar calendar's card is given Daily.
		Set(card, "type", type == CalendarType.Event ? CalendarType.Event : CalendarType.Daily);
		card.fadeBackground = Child(cardObj, "fadeBackground", typeof(Image)).GetComponent<Image>();
		card.cardObject = Child(cardObj, "cardObject");
		foreach (string text in new[] { "title", "description", "prize" }) {
			// The public title, description and prize fields are set by name to Text children of
			// the same names.
			typeof(DailyMissionCard).GetField(text).SetValue(card, Child(card.cardObject, text, typeof(Text)).GetComponent<Text>());
		}
		card.playButton = Child(card.cardObject, "playButton", typeof(SoundButton)).GetComponent<Button>();
		card.playButton.onClick.AddListener(card.PlayMission);
		Child(card.cardObject, "Close", typeof(SoundButton)).GetComponent<Button>().onClick.AddListener(card.CloseDailyMissionCard);
		// A single linear curve from 0 to 1 serves every easing of the card and of both replay
		// cards.
		var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		card.fadeEasingCurve = card.cardEasingCurve = card.swapEasingCurve = curve;
		card.fadeEasingSpeed = card.cardEasingSpeed = card.swapSpeed = 4f;
		card.replayCardRecord = ReplayCard(cardObj, "replayCardRecord", curve);
		card.replayCardFeatured = ReplayCard(cardObj, "replayCardFeatured", curve);
		Fill(card);
		// The card is attached to the calendar only after it and its replay cards are complete.
		calendar.dailyMissionCard = card;
	}

	static ReplayCard ReplayCard(GameObject parent, string name, AnimationCurve curve)
	{
		// The replay card gets a Play button child, the linear curve for all three of its curves,
		// speed 4, and an end position 100 units up.
		GameObject obj = Child(parent, name);
		Child(obj, "Play", typeof(SoundButton));
		ReplayCard replay = obj.AddComponent<ReplayCard>();
		replay.movementEase = replay.viralityRatio = replay.playIconAnimation = curve;
		replay.easeSpeed = 4f;
		replay.endPos = new Vector3(0, 100, 0);
		Fill(replay);
		return replay;
	}

	/* The mission reward on the end screen's mission bar. */
	static partial void CalendarsGame(GameObject canvas, GameUI ui)
	{
		SliderPanel sliders = ui.panelSliders.GetComponent<SliderPanel>();
		// The reward chooser sits on the end screen's mission complete bar, and its sparkle prefab
		// is given a RectTransform.
		ChooseMissionReward reward = sliders.missionCompleteBar.gameObject.AddComponent<ChooseMissionReward>();
		reward.normalRewardParent = Child(reward.gameObject, "normalRewardParent").GetComponent<RectTransform>();
		reward.doubleRewardCoffin = Child(reward.gameObject, "doubleRewardCoffin").GetComponent<RectTransform>();
		reward.sparklePrefab = Engine.Prefab("Sparkle");
		reward.sparklePrefab.AddComponent<RectTransform>();
		Fill(reward);
		Buttons(reward);
	}

	/* The stadium cards of the mission pool ring, and the collectables and their spawn layouts. */
	static partial void CalendarsResources()
	{
		foreach (string name in poolCards) {
			GameObject card = Engine.Prefab(name);
			Fill(card.AddComponent<MissionPoolItem>());
			Resources.Register("Menus/" + name, card);
		}
		GameObject boxes = Engine.Prefab("Boxes");
		// Three boxes at x of -3, 0 and 3, all at height 2, form the "Boxes" layout that Collect
		// names.
		foreach (float x in new[] { -3f, 0f, 3f }) {
			Child(boxes, "Box").transform.localPosition = new Vector3(x, 2, 0);
		}
		Resources.Register("SceneObjects/ObjectLayouts/Boxes", boxes);
		/* The stadium missions' star and the time attack's fuel. */
		foreach (string name in new[] { "Star", "FuelPickUp" }) {
			GameObject collectable = Engine.Prefab(name);
			collectable.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
			collectable.AddComponent<CircleCollider2D>().isTrigger = true;
			Fill(collectable.AddComponent<CollectableItemBehavior>());
			Resources.Register("Level Items/" + name, collectable);
		}
	}

	/* Stadium missions for the classic and the aliens stadiums; a calendar layout for each month around today. */
	static partial void CalendarsContent(ContentInfoReferences refs)
	{
		// Only the classic and aliens stadium layouts get missions; other stadium layouts are left
		// as they are.
		foreach (MissionLayout layout in refs.StadiumLayouts) {
			if (layout.StadiumType == MissionPoolType.ClassicStadium) {
				Set(layout, "_missions", new[] {
					Mission(20001, "win_game", new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1)),
					Survive(Mission(20002, "survive", new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, 1)), 10),
					Collect(Mission(20003, "collect_items", new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.CollectItems, 3))),
				});
			}
			else if (layout.StadiumType == MissionPoolType.AliensStadium) {
				Set(layout, "_missions", new[] { Mission(20011, "aliens_win_game", new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1)) });
			}
		}
		// DateTime.Now is local time. AddMonths clamps the day, so from a 31st, plus one month
		// still lands in the next month. Calendar months ask for 3 rounds and event months for 1.
		DateTime now = DateTime.Now;
		Set(refs, "_calendarLayouts", new[] { -1, 0, 1 }.Select(m => Month(now.AddMonths(m), 3)).ToArray());
		Set(refs, "_eventLayouts", new[] { -1, 0, 1 }.Select(m => Month(now.AddMonths(m), 1)).ToArray());
	}

	/* A classic stadium mission lost by losing a round; it pays 50 coins (100 with an ad) and 5 keys. */
	static MissionTemplate Mission(int id, string name, Serializer.Mission.EndCondition win)
	{
		// Every template, the aliens one (20011) included, is taken as the first mission of a
		// ClassicStadium layout built for its id.
		MissionTemplate mission = Layout(MissionPoolType.ClassicStadium, id).Missions[0];
		mission.missionName = "mission_" + name;
		mission.missionDescription = "mission_" + name + "_description";
		// The given win condition comes first and the one-round loss second.
		mission.endConditions = new[] { win, new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseRounds, 1) };
		mission.rewards = new[] { new Reward(Utils.RewardType.Coins, 50), new Reward(Utils.RewardType.CoinsWithAdReward, 100), new Reward(Utils.RewardType.Keys, 5) };
		return mission;
	}

	static MissionTemplate Survive(MissionTemplate mission, float seconds)
	{
		// Player 1 wins once the time runs out; the call site gives 10 seconds and shows the
		// timer.
		mission.winByTime = true;
		mission.winTime = seconds;
		mission.playerToWinByTime = 1;
		mission.showTimer = true;
		return mission;
	}

	static MissionTemplate Collect(MissionTemplate mission)
	{
		// Collecting switches the match to Koth. The 3 items here and the CollectItems count of 3
		// at the call site are set separately.
		mission.gameMode = GameMode.Koth;
		mission.winByCollectingItems = true;
		mission.itemsToCollect = 3;
		mission.collectableLayouts = new[] { "Boxes" };
		mission.collectableObject = "Star";
		return mission;
	}

	/* A calendar month whose days are classic matches: win the given number of rounds before losing the match; a day pays 100 coins (200 with an ad). */
	static MissionLayout Month(DateTime month, int rounds)
	{
		// One mission per day of the month: a leap February gives ids 1 to 29.
		MissionLayout layout = Layout(MissionPoolType.ClassicStadium, Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month)).ToArray());
		Set(layout, "_year", month.Year);
		Set(layout, "_month", month.Month);
		foreach (MissionTemplate mission in layout.Missions) {
			mission.missionName = "calendar_mission";
			mission.missionDescription = "mission_win_rounds";
			// The round count fills the description's placeholder, for example "3" on the calendar
			// and "1" on the event calendar.
			mission.missionDescriptionReplaceStrings = new[] { rounds.ToString() };
			mission.endConditions = new[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, rounds),
				new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseGames, 1) };
			mission.rewards = new[] { new Reward(Utils.RewardType.Coins, 100), new Reward(Utils.RewardType.CoinsWithAdReward, 200) };
		}
		return layout;
	}
}
