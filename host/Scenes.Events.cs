/*
 * The events' scene data: the car slots of the time attack and raid boss menus with the item list
 * they pick from, the special time attack's timed button, the raid menu's stage badge, the raid
 * boss (its car and stage missions) with the raid HUD's parts, and the time attack's crafting guide.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using ZENBERA.Menu;

public static partial class Scenes
{
	static partial void EventsMenu(GameObject canvas, MenuHandler handler)
	{
		ItemList(canvas);
		TimeAttackMenu timeAttack = handler.timeAttackMenuObj.GetComponent<TimeAttackMenu>();
		CarSlot(timeAttack.gameObject, "Car0", 0, "_timeAttackMenu", timeAttack);
		ModeSelectionMenu modes = handler.modeSelectionMenuObj.GetComponent<ModeSelectionMenu>();
		TimedButton(modes.transform.Find("SpecialTimeAttackMenu").gameObject, LiveOpsEventType.SpecialTimeAttack, UnlockedContentWithPlayerLevel.None, "wheels_on_wednesday");
		RaidMenu(handler.raidBossMenuPrefab.GetComponent<RaidBossMenu>());
	}

	/* The raid boss menu: four car slots, the stage badge on its progression bar, a number per stage, the fight and hunt buttons that play. */
	static void RaidMenu(RaidBossMenu raid)
	{
		for (int i = 0; i < 4; i++) {
			CarSlot(raid.gameObject, "Car" + i, i, "_raidBossMenu", raid);
		}
		RaidBossLevelBadge badge = (RaidBossLevelBadge)typeof(RaidBossMenu).GetField("_levelBadge", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(raid);
		Transform stages = Child(badge.gameObject, "Progression").transform;
		Set(badge, "_progressionBG", stages);
		Set(badge, "_stageIndicator", Child(badge.gameObject, "Marker").transform);
		var numbers = new Sprite[4];
		for (int i = 0; i < numbers.Length; i++) {
			Child(stages.gameObject, "Stage" + i).transform.localPosition = new Vector3(100 * i, 0, 0);
			numbers[i] = new Sprite { name = "Boss" + (i + 1) };
		}
		Set(raid, "bossNumbers", numbers);
		foreach (string button in new[] { "_playButton", "_huntButton" }) {
			((SoundButton)typeof(RaidBossMenu).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(raid)).onClick.AddPersistentListener(raid, "OnClickPlay");
		}
	}

	/* The full-screen picker every car slot opens: one car a row, every row in reach (click CarList/Row <n>/CarItem(Clone)). */
	static void ItemList(GameObject canvas)
	{
		GameObject overlay = Child(canvas, "ItemListOverlay", typeof(Image));
		overlay.GetComponent<Image>().enabled = false;
		GameObject container = Child(overlay, "Container");
		GameObject item = Engine.Prefab("CarItem");
		item.AddComponent<RectTransform>();
		item.AddComponent<Image>();
		item.AddComponent<SoundButton>();
		foreach (string part in new[] { "Thumb", "Rarity", "Decoration" }) {
			Child(item, part, typeof(Image));
		}
		Child(Child(item, "Extension"), "Label", typeof(Text));
		ContentItemList list = Child(container, "CarList").AddComponent<ContentItemList>();
		Set(list, "_itemTemplate", item);
		Set(list, "_iconMap", ScriptableObject.CreateInstance<IconMap>());
		Set(list, "_columns", 1);
		list.vertical = true;
		list.repeating = false;
		list.distanceItemVisible = 10000f;
		container.SetActive(false);
		ItemListOverlay itemList = overlay.AddComponent<ItemListOverlay>();
		Set(itemList, "_container", container);
		Set(itemList, "_contentItemList", list);
		Set(itemList, "_filteringElemets", new GameObject[0]);
	}

	/* A car slot of an event menu: the button opens the item list, the picked car comes back to the menu's slot index. */
	static RaidBossCarButton CarSlot(GameObject menu, string name, int index, string menuField, MenuScreenBase target)
	{
		GameObject holder = Child(menu, name, typeof(Image), typeof(SoundButton));
		RaidBossCarButton slot = holder.AddComponent<RaidBossCarButton>();
		foreach (string border in new[] { "_highlightBorder", "_normalRarityBorder", "_rareRarityBorder", "_legendaryRarityBorder" }) {
			Set(slot, border, new Sprite { name = border.Substring(1) });
		}
		Set(slot, "_index", index);
		Set(slot, menuField, target);
		Set(slot, "_carSprite", Child(holder, "Car", typeof(Image)).GetComponent<Image>());
		Set(slot, "_text", Child(holder, "Choose", typeof(Text)).GetComponent<Text>());
		holder.GetComponent<SoundButton>().onClick.AddListener(slot.OnClick);
		return slot;
	}

	/* A live-ops event's button on its menu: shown, clickable and timed from the event's dates. */
	static void TimedButton(GameObject button, LiveOpsEventType type, UnlockedContentWithPlayerLevel level, string title)
	{
		if (button.GetComponent<Image>() == null) button.AddComponent<Image>();
		button.AddComponent<LayoutElement>();
		TimedEventButton timed = button.AddComponent<TimedEventButton>();
		GameObject content = Child(button, "Content");
		Set(timed, "_eventType", type);
		Set(timed, "unlockLevel", level);
		Set(timed, "titleTranslationKey", title);
		Set(timed, "Content", content);
		Set(timed, "TitleText", Child(content, "Title", typeof(Text)).GetComponent<Text>());
		Set(timed, "TimerText", Child(content, "Timer", typeof(Text)).GetComponent<Text>());
		Set(timed, "itemsToDisableWhenNotActive", new GameObject[0]);
		Set(timed, "itemsToEnableWhenNotActive", new GameObject[0]);
	}

	/* The raid boss: a car whose helmet takes the hits for the boss (BossHelmet, BossController, BossSounds). */
	const int bossCar = 100;

	static partial void EventsContent(ContentInfoReferences refs)
	{
		/* No one can get it: its entry has no rarity the item lists ask for (they take those past Achievement as Legendary). */
		CarContentInfoScriptable boss = Info<CarContentInfoScriptable>(ItemType.Car, bossCar, Boss());
		Set(boss, "_rarity", Rarity.None);
		Set(boss, "_gameAvailibility", UnlockedBy.NotAvailableAtAll);
		Set(refs, "_carContentInfoEntries", refs.CarContentInfoEntries.Append(boss).ToArray());
		/* One stage a mission: the boss alone, against the player's four cars, until it falls or the event time runs out. */
		MissionLayout raid = Layout(Serializer.MissionPoolType.Tutorial, 30001, 30002, 30003, 30004);
		foreach (MissionTemplate m in raid.Missions) {
			m.gameMode = GameMode.RaidBoss;
			m.carPoolP1 = new CarID[0];
			m.helmetPoolP1 = new HelmetID[0];
			m.useMultipleCarsSelectedByPlayer = true;
			m.carPoolP2 = new[] { (CarID)bossCar };
			m.spawnEnemies = 1;
			m.suddenDeathEnabled = false;
			m.winByTime = true;
			m.winTime = 60f;
			m.playerToWinByTime = 2;
			m.showTimer = true;
			m.endConditions = new[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KillBoss, 1) };
		}
		Set(refs, "_bossLayouts", new[] { raid });
	}

	static GameObject Boss()
	{
		GameObject car = Car(bossCar);
		GameObject helmet = car.transform.Find("Helmet").gameObject;
		UnityEngine.Object.DestroyImmediate(helmet.GetComponent<HelmetBehavior>());
		helmet.AddComponent<RaidBoss.BossHelmet>();
		car.GetComponent<CarBehavior>().rarity = Rarity.Boss;
		Fill(helmet.GetComponent<RaidBoss.BossSounds>());
		Fill(helmet.GetComponent<RaidBoss.BossController>());
		return car;
	}

	static partial void EventsGame(GameObject canvas, GameUI ui)
	{
		/* The raid HUD: the boss health bar inside its frame (the frame's holder hides with a beaten boss), the player's four car icons. */
		RaidBossUI raid = ui.panelRaidBossUI.GetComponent<RaidBossUI>();
		Image health = (Image)typeof(RaidBossUI).GetField("_healthBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(raid);
		health.transform.SetParent(Child(Child(raid.gameObject, "BossHealth"), "Frame").transform, false);
		Set(raid, "_cars", Enumerable.Range(0, 4).Select(i => Child(raid.gameObject, "CarIcon" + i, typeof(Image)).GetComponent<Image>()).ToArray());
		/* A beaten stage offers the mission's coins on the raid panel's own slider bar. */
		SliderPanel sliders = (SliderPanel)typeof(RaidBossUI).GetField("_sliderPanelScript", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(raid);
		Slider bar = sliders.missionCompleteBar;
		Fill(bar);
		bar.gameObject.AddComponent<CanvasGroup>();
		bar.gameObject.AddComponent<Animator>();
		ChooseMissionReward reward = bar.gameObject.AddComponent<ChooseMissionReward>();
		reward.sparklePrefab = Engine.Prefab("Sparkle");
		reward.sparklePrefab.AddComponent<RectTransform>();
		Fill(reward);
		Buttons(reward);
		/* The time attack HUD's flames, shown while a fuel streak lasts. */
		GameObject flames = (GameObject)typeof(TimeAttackUI).GetField("streakFlames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui.panelTimeAttackUI.GetComponent<TimeAttackUI>());
		flames.AddComponent<Image>().sprite = new Sprite { name = "streakFlames" };
	}

	static partial void EventsResources()
	{
		/* The guide the first time attack reward step queues: how to craft with the bolts it pays. */
		GameObject guide = Engine.Prefab("ObdeLiaWednesdayWheelsEventInfoPopup06_HowToCraft");
		guide.AddComponent<RectTransform>();
		Curves(guide.AddComponent<ScaleAnimationEffect>());
		DADialog dialog = guide.AddComponent<DADialog>();
		Child(guide, "Close", typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(dialog, "Close");
		Resources.Register("Dialogs/" + guide.name, guide);
	}
}
