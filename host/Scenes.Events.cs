/*
 * The events' scene data: the car slots of the time attack and raid boss menus with the item list
 * they pick from, the special time attack's timed button, the raid menu's stage badge, and the
 * content those events play (the time attack menu's fallback car).
 */
using System;
using System.Linq;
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

	static partial void EventsContent(ContentInfoReferences refs)
	{
		/* The time attack menu's background shows the monster car when the rewards name none. */
		Set(refs, "_carContentInfoEntries", refs.CarContentInfoEntries.Append(Info<CarContentInfoScriptable>(ItemType.Car, (int)CarID.monster, Car((int)CarID.monster))).ToArray());
	}

	static partial void EventsResources()
	{
		/* The ticket packs the event menus and the time attack's end screen offer when tickets run out. */
		foreach ((string sku, int tickets, int hotTickets) in new[] { ("sku_event_currency_pack", 10, 0), ("sku_small_hot_tickets_pack", 0, 5),
			("sku_large_hot_tickets_pack", 0, 15), ("sku_medium_hot_tickets_sale_pack", 0, 10) }) {
			var pack = ScriptableObject.CreateInstance<IapControllers.IAPContentInfo>();
			pack.name = sku;
			Fill(pack);
			Set(pack, "_IAPSKUString", sku);
			Set(pack, "_googlePlayName", sku);
			Set(pack, "_isConsumable", true);
			Set(pack, "_eventCurrencyAmount", tickets);
			Set(pack, "_hotTicketAmount", hotTickets);
			Resources.Register("IAPContentInfos/ContentInfos/" + sku, pack);
		}
	}
}
