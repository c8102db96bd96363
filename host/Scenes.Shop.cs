/*
 * The shop's scene data: the IAP catalog (an IAPContentInfo for every sku the code names, under the
 * path IAPManager loads), a dialog prefab for each DADialog type the code shows, and the shop screen
 * with its rotation controller, card prefabs and scroll content.
 */
using System;
using System.Linq;
using IapControllers;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static partial class Scenes
{
	/* The catalog: asset name, sku, tab, consumable, content (cars, helmets, arenas) and the amounts it pays. */
	static readonly (string name, string sku, IAPTabCategory category, bool consumable, int[] cars, int[] helmets, int[] arenas, int coins, int tickets, int hotTickets, int hotBolts)[] catalog = {
		("StarterPack", "sku_starter_pack", IAPTabCategory.SpecialOffer, false, new[] { 1 }, new[] { 105 }, new[] { 116 }, 0, 0, 0, 0),
		("SummerSoccer2018Pack", "sku_summer_soccer_2018_pack", IAPTabCategory.Content, false, new[] { 92, 93, 94 }, new int[0], new[] { 151, 152, 153 }, 0, 0, 0, 0),
		("GoldenHelmet", "sku_golden_helmet", IAPTabCategory.Content, false, new int[0], new[] { 999 }, new int[0], 0, 0, 0, 0),
		("SmallHotTicketsPack", "sku_small_hot_tickets_pack", IAPTabCategory.ObdeLia, true, new int[0], new int[0], new int[0], 0, 0, 5, 0),
		("MediumHotTicketsSalePack", "sku_medium_hot_tickets_sale_pack", IAPTabCategory.ObdeLia, true, new int[0], new int[0], new int[0], 0, 0, 15, 0),
		("LargeHotTicketsPack", "sku_large_hot_tickets_pack", IAPTabCategory.ObdeLia, true, new int[0], new int[0], new int[0], 0, 0, 30, 0),
		("SmallHotBoltsPack", "sku_small_hot_bolts_pack", IAPTabCategory.ObdeLia, true, new int[0], new int[0], new int[0], 0, 0, 0, 50),
		("LargeHotBoltsPack", "sku_large_hot_bolts_pack", IAPTabCategory.ObdeLia, true, new int[0], new int[0], new int[0], 0, 0, 0, 300),
		("EventCurrencyPack", "sku_event_currency_pack", IAPTabCategory.EventCurrency, true, new int[0], new int[0], new int[0], 0, 10, 0, 0),
		("WatchAdButton", "sku_watchAdButton", IAPTabCategory.Coins, true, new int[0], new int[0], new int[0], 50, 0, 0, 0),
		("FacebookButton", "sku_facebookButton", IAPTabCategory.Coins, true, new int[0], new int[0], new int[0], GlobalConstants.FBLikeRewardAmount, 0, 0, 0),
		("WarmUpPack", "sku_warm_up_pack", IAPTabCategory.Coins, true, new int[0], new int[0], new int[0], 1000, 0, 0, 0),
	};

	static partial void ShopResources()
	{
		foreach (var entry in catalog) {
			/* The entry's shop card: amount texts, picture, buy button and ribbons. */
			GameObject card = Engine.Prefab(entry.name + "Card");
			card.AddComponent<RectTransform>().sizeDelta = new Vector2(150, 195);
			Fill(card.AddComponent<IAPCard>());
			var info = ScriptableObject.CreateInstance<IAPContentInfo>();
			info.name = entry.name;
			Fill(info);
			Set(info, "_category", entry.category);
			Set(info, "_isBigIap", entry.name == "StarterPack");
			Set(info, "_SpecialAvailabilityRequirement", entry.name == "StarterPack" || entry.name == "FacebookButton");
			Set(info, "_IAPSKUString", entry.sku);
			Set(info, "_appleAppStoreName", entry.sku);
			Set(info, "_googlePlayName", entry.sku);
			Set(info, "_IAPNameLocalizationKey", entry.sku);
			Set(info, "_IAPProductNameLocalizationKey", entry.sku);
			Set(info, "_isConsumable", entry.consumable);
			Set(info, "_CarContent", entry.cars.Select(id => (CarID)id).ToArray());
			Set(info, "_HelmetContent", entry.helmets.Select(id => (HelmetID)id).ToArray());
			Set(info, "_ArenaContent", entry.arenas.Select(id => (LevelID)id).ToArray());
			Set(info, "_coinAmount", entry.coins);
			Set(info, "_eventCurrencyAmount", entry.tickets);
			Set(info, "_hotTicketAmount", entry.hotTickets);
			Set(info, "_hotBoltAmount", entry.hotBolts);
			Set(info, "_buttonPrefab", card);
			Resources.Register("IAPContentInfos/ContentInfos/" + entry.name, info);
		}
	}

	/* The shop screen: its scroll view and content with their layout, the divider with its label and the rotation
	   controller whose default store holds the catalog; a back button and the tickets counter that offers the ticket pack; the coin
	   counter and the currency bar that open the shop. */
	static partial void ShopMenu(GameObject canvas, MenuHandler handler)
	{
		IAPShopMenu shop = handler.iapShopMenuObj.GetComponent<IAPShopMenu>();
		GameObject view = Child(shop.gameObject, "ScrollView", typeof(ScrollRect), typeof(IAPShopScrollViewTouchDetector));
		shop.ScrollViewRect = (RectTransform)view.transform;
		shop.ScrollViewRect.sizeDelta = new Vector2(800, 215);
		shop.scrollViewContent.SetParent(view.transform, false);
		shop.scrollViewContent.gameObject.AddComponent<HorizontalLayoutGroup>();
		shop.NormalDividerPrefab = Engine.Prefab("NormalDivider");
		shop.NormalDividerPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(60, 195);
		Child(shop.NormalDividerPrefab, "Label", typeof(Text));
		var store = ScriptableObject.CreateInstance<IAPSetTimeTemplate>();
		Fill(store);
		Set(store, "_iapContent", Resources.LoadAll<IAPContentInfo>("IAPContentInfos/ContentInfos"));
		Set(shop._rotationController, "DefaultStore", store);
		GameObject back = Child(shop.gameObject, "Back", typeof(SoundButton));
		back.AddComponent<MenuButton>().isBackButton = true;
		back.GetComponent<Button>().onClick.AddPersistentListener(back.GetComponent<MenuButton>(), "Transition");
		TicketCounter tickets = Child(shop.gameObject, "TicketCounter").AddComponent<TicketCounter>();
		Set(tickets, "_ticketCountText", Child(tickets.gameObject, "Count", typeof(Text)).GetComponent<Text>());
		GameObject more = Child(tickets.gameObject, "MoreTickets", typeof(SoundButton));
		more.GetComponent<Button>().onClick.AddPersistentListener(tickets, "OnClickMoreTickets");

		handler.coinCounterPrefab = Child(canvas, "CoinCounter", typeof(SoundButton), typeof(CoinCounter));
		handler.coinCounterPrefab.GetComponent<Button>().onClick.AddPersistentListener(handler.coinCounterPrefab.GetComponent<CoinCounter>(), "OnClickIap");
		GameObject bar = Child(canvas, "CurrencyBar");
		bar.SetActive(false);
		var counters = new (CurrencyType currency, string tab)[] { (CurrencyType.Coins, "coins"), (CurrencyType.Tickets, "tickets"), (CurrencyType.HotTickets, "obdeliaTab") };
		GameObject[] objects = counters.Select(c => {
			GameObject counter = Child(bar, c.currency + "Counter", typeof(SoundButton));
			MenuCurrencyCounter currencyCounter = counter.AddComponent<MenuCurrencyCounter>();
			Fill(currencyCounter);
			currencyCounter.Currency = c.currency;
			counter.GetComponent<Button>().onClick.AddPersistentListener(currencyCounter, "OnClickCurrencyCounter", c.tab);
			return counter;
		}).ToArray();
		var currencyBar = bar.AddComponent<ZENBERA.Menu.CurrencyBarHandler>();
		Set(currencyBar, "currencyGameObjets", objects);
		Set(currencyBar, "defaultCurrencies", counters.Select(c => c.currency).ToArray());
		Fill(currencyBar);
		bar.SetActive(true);
	}

	/* The backdrop behind the dialogs, fading in a quarter of a second. */
	static void Fade(FadeScreen fade)
	{
		fade.fadeEasingCurve = Easing();
		fade.fadeEasingSpeed = 4f;
	}

	static AnimationCurve Easing()
	{
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	/* A dialog prefab for each DADialog type the code shows, with the parts each one's SetUp finds; hidden until the manager opens it,
	   but for the item reward, whose SetUp finds its close button among the active objects. */
	static DADialog[] Dialogs()
	{
		var types = new (DADialogManager.DADialogType type, Type dialog)[] {
			(DADialogManager.DADialogType.TutorialDialog, typeof(TutorialDialog)), (DADialogManager.DADialogType.InfoScrollDialog, typeof(InfoScrollDialog)),
			(DADialogManager.DADialogType.BoughtItemDialog, typeof(BoughtItemDialog)), (DADialogManager.DADialogType.InfoBeforeBuyingDialog, typeof(InfoBeforeBuyingDialog)),
			(DADialogManager.DADialogType.InfoProbabilities, typeof(InfoProbabilitiesDialog)), (DADialogManager.DADialogType.ItemReward, typeof(ItemRewardDialog)),
			(DADialogManager.DADialogType.PlayWoWDialog, typeof(PlayWoWDialog)),
		};
		return types.Select(t => {
			GameObject prefab = Engine.Prefab(t.dialog.Name);
			prefab.AddComponent<RectTransform>();
			ScaleAnimationEffect scale = prefab.AddComponent<ScaleAnimationEffect>();
			scale.scaleInEasing = scale.scaleOutEasing = Easing();
			scale.scaleInSpeed = scale.scaleOutSpeed = 4f;
			if (t.dialog == typeof(ItemRewardDialog) || t.dialog == typeof(BoughtItemDialog)) {
				Fill(prefab.AddComponent<CoroutineController>());
			}
			var dialog = (DADialog)prefab.AddComponent(t.dialog);
			dialog.DialogType = t.type;
			Fill(dialog);
			if (dialog is ItemRewardDialog) {
				Child(prefab, "Button", typeof(SoundButton));
			}
			if (dialog is BoughtItemDialog bought) {
				bought.BoltParticles.AddComponent<CoroutineAnimation>();
			}
			if (dialog is InfoScrollDialog scroll) {
				GameObject view = Child(prefab, "ScrollView", typeof(ScrollRect));
				scroll.ContentHolder.transform.SetParent(view.transform, false);
				scroll.ContentHolder.AddComponent<HorizontalLayoutGroup>();
				Child(scroll.ScrollElementPrefab, "Image", typeof(Image));
				Child(scroll.ScrollElementPrefab, "Text", typeof(Text));
				scroll.ScrollElementPrefabDoubleRow.AddComponent<LayoutElement>();
				Child(Child(scroll.ScrollElementPrefabDoubleRow, "ImageParent"), "Image", typeof(Image));
				Child(scroll.ScrollElementPrefabDoubleRow, "Text", typeof(Text));
			}
			prefab.SetActive(dialog is ItemRewardDialog);
			return dialog;
		}).ToArray();
	}
}
