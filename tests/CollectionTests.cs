/*
 * Builds the inventory item dialog, the bought-item dialog, the garage and a menu canvas by hand
 * from GameObjects and reflection. It then drives crafting, collection unlocks and car selection
 * through them and checks the player's data and save. Each test runs GameSetup's Start, then Boot
 * to install managers and a content asset holding only the given cars, helmets and arenas, then
 * whichever builders it needs. Dispose runs Stop after each test. Blank fills serialized arrays
 * and curves the way a loaded scene would. Child, Part and Scaled create the child objects that
 * the components' fields are pointed at.
 */
using System;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static GameSetup;

/// <summary>
/// Putting the class in the "Engine" collection stops xunit from running it in parallel with other
/// classes in that collection, since they all drive the same engine.
/// </summary>
[Collection("Engine")]
public class CollectionTests : IDisposable
{
	/// <summary>
	/// xunit disposes the class instance after each test, pass or fail, so Stop runs every time.
	/// </summary>
	public void Dispose() => Stop();

	/// <summary>
	/// Read on each use because a second Start and Boot in the same test bring up new managers.
	/// </summary>
	static PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	// A player's session (after Start) with these cars, helmets and arenas in the content asset.
	static void Boot(ContentInfoScriptable[] cars, ContentInfoScriptable[] helmets = null, ContentInfoScriptable[] arenas = null)
	{
		// The three entry arrays are replaced after Managers runs. Missing helmets or arenas
		// become empty arrays rather than null.
		Managers();
		Set(Content, "_carContentInfoEntries", cars);
		Set(Content, "_helmetContentInfoEntries", helmets ?? new ContentInfoScriptable[0]);
		Set(Content, "_arenaContentInfoEntries", arenas ?? new ContentInfoScriptable[0]);
		new GameObject("AudioManager", typeof(AudioManager));
		var match = new GameObject("MatchSettings", typeof(MatchSettings)).GetComponent<MatchSettings>();
		// The match's car lists for both players start empty and are set by field name before the
		// engine runs.
		Set(match, "_p1Cars", new System.Collections.Generic.List<int>());
		Set(match, "_p2Cars", new System.Collections.Generic.List<int>());
		// Gives the new objects' start-up three units of engine time before the test touches them.
		Engine.Run(3);
	}

	/// <summary>
	/// Fills a content entry through its fields by name. The thumbnail comes from Resources as
	/// "Thumb" plus the id, so id 30 loads "Thumb30", and the sprite is null if no such resource
	/// exists.
	/// </summary>
	static T Item<T>(ItemType type, int id, Rarity rarity, UnlockedBy unlockedBy) where T : ContentInfoScriptable
	{
		var item = ScriptableObject.CreateInstance<T>();
		Set(item, "_itemType", type);
		Set(item, "_id", id);
		Set(item, "_rarity", rarity);
		Set(item, "_gameAvailibility", unlockedBy);
		Set(item, "_thumb", Resources.Load<Sprite>("Thumb" + id));
		return item;
	}

	// Serialized arrays and curves as a scene holds them (empty, flat).
	static T Blank<T>(T component) where T : Component
	{
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (f.FieldType.IsArray && f.GetValue(component) == null) f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			if (f.FieldType == typeof(AnimationCurve)) f.SetValue(component, new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));
		}
		return component;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// T is listed first and the extra types follow. For example, Part&lt;Button&gt;(p, "Close",
	/// typeof(Image)) makes a "Close" child with a Button and an Image and returns the Button.
	/// </summary>
	static T Part<T>(GameObject parent, string name, params Type[] more) where T : Component
	{
		var types = new Type[more.Length + 1];
		types[0] = typeof(T);
		more.CopyTo(types, 1);
		return Child(parent, name, types).GetComponent<T>();
	}

	static Button Scaled(GameObject parent, string name)
	{
		Button button = Part<Button>(parent, name, typeof(Image), typeof(ScaleAnimationEffect), typeof(ButtonState));
		Blank(button.GetComponent<ScaleAnimationEffect>());
		Blank(button.GetComponent<ButtonState>());
		// The "Label" Text is what the tests read through GetComponentInChildren<Text>, for
		// example the price on the purchase button.
		Child(button.gameObject, "Label", typeof(Text));
		return button;
	}

	// The inventory screen's item dialog under the menus, with the no-bolts popup the menus hand out.
	static InventoryDialog Dialog()
	{
		new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		var menus = new GameObject("Canvas", typeof(MenuHandler));
		// The no-bolts popup prefab gets a Popup with title and description texts and is handed to
		// MenuHandler by field name. The short-of-bolts test reads those two texts.
		GameObject popup = Engine.Prefab("NoBoltsPopup");
		var shown = popup.AddComponent<Popup>();
		shown.titleObj = Child(popup, "Title", typeof(Text));
		shown.descriptionObj = Child(popup, "Description", typeof(Text));
		Set(menus.GetComponent<MenuHandler>(), "noBoltsPopupPrefab", popup);
		var manager = Child(menus, "Inventory", typeof(MenuScreenBase), typeof(InventoryDialogManager)).GetComponent<InventoryDialogManager>();
		// The dialog manager's object doubles as the menus' main screen.
		menus.GetComponent<MenuHandler>().mainMenuObj = manager.gameObject;
		GameObject root = Child(manager.gameObject, "Dialog", typeof(ScaleAnimationEffect));
		// The root is inactive before InventoryDialog is added. Its Awake therefore waits until
		// the manager shows the dialog, by which time every field below is filled.
		root.SetActive(false);
		Blank(root.GetComponent<ScaleAnimationEffect>());
		var dialog = Blank(root.AddComponent<InventoryDialog>());
		manager.dialog = dialog;
		dialog.rarityLabel = Part<Text>(root, "Rarity");
		dialog.itemName = Part<Text>(root, "Name");
		dialog.descriptionText = Part<Text>(root, "Description");
		dialog.statsText = Part<Text>(root, "Stats");
		dialog.itemThumb = Blank(Part<ThumbBehaviour>(root, "Thumb", typeof(Image), typeof(RectTransform)));
		dialog.itemThumb.animationSpeed = 1;
		Child(dialog.itemThumb.gameObject, "Fade", typeof(Image));
		dialog.itemRarityFrame = Blank(Part<RarityFrameBehaviour>(root, "Frame", typeof(Image)));
		dialog.boltImage = Part<Image>(root, "Bolt");
		dialog.closeButton = Scaled(root, "Close");
		dialog.storeButton = Scaled(root, "Store");
		dialog.purchaseButton = Scaled(root, "Purchase");
		dialog.confirmButton = Scaled(root, "Confirm");
		// One particle object serves as both the normal and the obdelia bolt particles.
		dialog.craftBoltParticles = Engine.Prefab("Bolts");
		dialog.craftBoltParticles.AddComponent<ParticleSystem>();
		Set(dialog, "obdeLiaCraftBoltParticles", dialog.craftBoltParticles);
		// Each of these eight effect fields, set by name, gets its own ParticleSystem child.
		foreach (string effect in new[] { "craftFog", "craftBoltFog", "craftBoltSeparates", "obdeLiaCraftFog", "obdeLiaCraftBoltFog", "obdeLiaCraftBoltSeparates", "itemSparkle", "craftFinishedExplosion" })
			Set(dialog, effect, Part<ParticleSystem>(root, effect));
		return dialog;
	}

	static CarContentInfoScriptable Car(int id, Rarity rarity)
	{
		var car = Item<CarContentInfoScriptable>(ItemType.Car, id, rarity, UnlockedBy.SlotMachine);
		Set(car, "_prefab", Engine.Prefab("Car" + id));
		// The car's prefab, named "Car" plus the id, carries a CarBehavior with the same rarity as
		// the entry.
		car.Prefab.AddComponent<CarBehavior>().rarity = rarity;
		return car;
	}

	[Fact]
	public void CraftingACarSpendsTheBoltsAndKeepsTheCarInTheSave()
	{
		Start();
		CarContentInfoScriptable car = Car(30, Rarity.Rare);
		Boot(new[] { car });
		Data.bolts = 100;
		InventoryDialog dialog = Dialog();
		// A short run lets the new dialog objects start before the dialog is shown.
		Engine.Run(0.1f);
		int xp = GameManager.Instance.PlayerXP;
		dialog.GetComponentInParent<InventoryDialogManager>().ShowContentItemInfoDialog(car, true);
		Engine.Run(3);
		// A Rare car is priced at 90 bolts on the purchase button.
		Assert.Equal("90", dialog.purchaseButton.GetComponentInChildren<Text>().text);
		Assert.True(dialog.purchaseButton.gameObject.activeSelf);

		// The first click only asks for confirmation. The bolts stay at 100 and the description
		// switches to the "new_x" text.
		dialog.purchaseButton.onClick.Invoke();
		Engine.Run(4);
		Assert.Equal(100, Data.bolts);
		Assert.StartsWith("new_x", dialog.descriptionText.text);
		// Confirming spends the price, 100 - 90 = 10, adds car 30 to the collection and adds 3 XP.
		dialog.confirmButton.onClick.Invoke();
		Engine.Run(3);

		Assert.Equal(10, Data.bolts);
		Assert.Contains(30, Data.openCarIds);
		Assert.Equal(xp + 3, GameManager.Instance.PlayerXP);
		Assert.False(dialog.gameObject.activeSelf);
		// A second Start moves to a new data path, so the old path is set back before Boot loads
		// the managers. The car and the 10 bolts must then come back from disk.
		string save = Application.persistentDataPath;
		Start();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", save);
		Boot(new[] { Car(30, Rarity.Rare) });
		Assert.Contains(30, Data.openCarIds);
		Assert.Equal(10, Data.bolts);
		AssertNoException();
	}

	[Fact]
	public void ShortOfBoltsTheDialogPointsToThePrizeMachineAndGivesNothing()
	{
		Start();
		CarContentInfoScriptable car = Car(30, Rarity.Legendary);
		Boot(new[] { car });
		InventoryDialog dialog = Dialog();
		dialog.GetComponentInParent<InventoryDialogManager>().ShowContentItemInfoDialog(car, true);
		Engine.Run(3);
		dialog.purchaseButton.onClick.Invoke();
		// The popup is instantiated under the menus' canvas, so it is searched for there and not
		// under the dialog.
		Popup popup = dialog.GetComponentInParent<MenuHandler>().GetComponentInChildren<Popup>();
		Assert.Equal("not_enough_bolts", popup.titleObj.GetComponent<Text>().text);
		Assert.Equal("receive_bolts_from_prize_machine", popup.descriptionObj.GetComponent<Text>().text);
		dialog.closeButton.onClick.Invoke();
		Engine.Run(3);

		// 50 is the starting balance, and the refused purchase leaves it unchanged. The helmet
		// test expects the same 50.
		Assert.Equal(50, Data.bolts);
		Assert.DoesNotContain(30, Data.openCarIds);
		Assert.False(dialog.gameObject.activeSelf);
		AssertNoException();
	}

	[Fact]
	public void AnObdeliaHelmetIsCraftedWithHotBoltsOnly()
	{
		Start();
		var helmet = Item<HelmetContentInfoScriptable>(ItemType.Helmet, 60, Rarity.RareObdelia, UnlockedBy.SlotMachine);
		Boot(new ContentInfoScriptable[0], new[] { helmet });
		Data.AddHotBolts(40);
		InventoryDialog dialog = Dialog();
		// An Obdelia-rarity item shows the hot-bolt sprite next to its price. This sets the sprite
		// the assertion below compares against.
		dialog.hotBoltSprite = Resources.Load<Sprite>("HotBolt");
		dialog.GetComponentInParent<InventoryDialogManager>().ShowContentItemInfoDialog(helmet, true);
		Engine.Run(3);
		Assert.Equal("30", dialog.purchaseButton.GetComponentInChildren<Text>().text);
		Assert.Same(dialog.hotBoltSprite, dialog.boltImage.sprite);
		dialog.purchaseButton.onClick.Invoke();
		Engine.Run(4);
		dialog.confirmButton.onClick.Invoke();
		Engine.Run(3);

		// The price comes out of hot bolts only: 40 - 30 = 10, while normal bolts stay at 50.
		Assert.Equal(10, Data.GetHotBolts());
		Assert.Equal(50, Data.bolts);
		Assert.Contains(60, Data.openHelmetIds);
		AssertNoException();
	}

	// The dialog manager with the bought-item dialog the arena unlock queues.
	static BoughtItemDialog Dialogs()
	{
		var manager = new GameObject("DADialogManager");
		// The fade screen under the dialog manager eases at speed 1.
		Blank(Child(manager, "Fade", typeof(FadeScreen), typeof(Image)).GetComponent<FadeScreen>()).fadeEasingSpeed = 1;
		GameObject prefab = Engine.Prefab("BoughtItemDialog");
		Blank(prefab.AddComponent<ScaleAnimationEffect>());
		Blank(prefab.AddComponent<CoroutineController>());
		var dialog = prefab.AddComponent<BoughtItemDialog>();
		dialog.DialogType = DADialogManager.DADialogType.BoughtItemDialog;
		dialog.Title = Part<Text>(prefab, "Title");
		dialog.ItemName = Part<Text>(prefab, "Name");
		dialog.ItemRarity = Part<Text>(prefab, "Rarity");
		dialog.glow = Part<Image>(prefab, "Glow");
		dialog.infoPanelFrame = Part<Image>(prefab, "Frame");
		dialog.CoinParticles = Child(prefab, "Coins");
		Set(dialog, "_button", Part<Button>(prefab, "Close"));
		// The manager's only dialog prefab is the bought-item dialog, so the unlock has exactly
		// one kind to queue.
		manager.AddComponent<DADialogManager>().DialogPrefabs = new DADialog[] { dialog };
		return dialog;
	}

	[Fact]
	public void OwningEveryRequiredCarOpensTheArenaAndADuplicateCarPaysBolts()
	{
		Start();
		CarContentInfoScriptable first = Car(31, Rarity.Rare), second = Car(32, Rarity.Rare);
		var arena = Item<ArenaContentInfoScriptable>(ItemType.Level, 40, Rarity.Rare, UnlockedBy.SlotMachine);
		// The arena opens only once both cars are owned, which the first addition below must not
		// trigger.
		arena._requiredOwnedItemsToUnlock = new[] { first, second };
		Boot(new[] { first, second }, null, new[] { arena });
		Dialogs();
		GameManager game = GameManager.Instance;
		int cars = Data.openCarIds.Count;
		game.AddItemToPlayersCollection(ItemType.Car, 31);
		Assert.DoesNotContain(40, Data.openLevelIds);
		game.AddItemToPlayersCollection(ItemType.Car, 32);
		// The engine run lets the queued bought-item dialog appear before its texts are read.
		Engine.Run(1);
		Assert.Contains(40, Data.openLevelIds);
		BoughtItemDialog shown = DADialogManager.Instance.GetComponentInChildren<BoughtItemDialog>();
		Assert.StartsWith("new_x", shown.Title.text);
		Assert.Equal("rare_rarity", shown.ItemRarity.text);

		int bolts = Data.bolts;
		// A car already owned adds no second copy. It pays DUPLICATE_RARE_RARITY_DUST bolts
		// instead, so the count stays at cars + 2.
		game.AddItemToPlayersCollection(ItemType.Car, 32);
		Assert.Equal(bolts + GlobalConstants.DUPLICATE_RARE_RARITY_DUST, Data.bolts);
		Assert.Equal(cars + 2, Data.openCarIds.Count);
		AssertNoException();
	}

	static GameObject View<T>(GameObject parent, string name, GameObject item, int player) where T : ScrollViewBehavior
	{
		// The list starts inactive while its prefab and player fields are set, so its start-up
		// sees them filled.
		GameObject view = Child(parent, name, typeof(RectTransform));
		view.SetActive(false);
		T list = view.AddComponent<T>();
		list.GetType().GetField("scrollViewItemPrefab").SetValue(list, item);
		// playerIndex is set only on list types that have a public field with that name, through
		// the null-conditional call.
		list.GetType().GetField("playerIndex")?.SetValue(list, player);
		return view;
	}

	// The garage screen, hidden until shown, with its five lists, buttons and the list item prefab.
	static CarSelectionMenu Garage()
	{
		GameObject item = Engine.Prefab("ScrollViewItem");
		var tile = item.AddComponent<CarSelectionScrollViewItem>();
		tile.nameObj = Child(item, "Name", typeof(Text));
		tile.infobuttonObj = Child(item, "Info", typeof(Button));
		tile.imageObj = Child(item, "Image", typeof(Image), typeof(RectTransform));
		tile.questionMark = Child(item, "QuestionMark");
		var root = new GameObject("CarSelection", typeof(RectTransform), typeof(Animator));
		// The garage root stays inactive until the test activates it, so the menu starts only
		// after all five lists and every button are in place.
		root.SetActive(false);
		var menu = Blank(root.AddComponent<CarSelectionMenu>());
		menu.scrollViewCarsBlue = View<CarScrollView>(root, "CarsBlue", item, 1);
		menu.scrollViewCarsRed = View<CarScrollView>(root, "CarsRed", item, 2);
		menu.scrollViewHelmetsBlue = View<HelmetScrollView>(root, "HelmetsBlue", item, 1);
		menu.scrollViewHelmetsRed = View<HelmetScrollView>(root, "HelmetsRed", item, 2);
		menu.scrollViewArenas = View<ArenaScrollView>(root, "Arenas", item, 1);
		menu.chooseHelmetButton = Child(root, "ChooseHelmet", typeof(SoundButton), typeof(Image));
		menu.startGameButton = Child(root, "Start", typeof(SoundButton));
		Set(menu, "playButton", Child(root, "Play"));
		Set(menu, "playButtonEvent", Child(root, "PlayEvent"));
		foreach (string button in new[] { "enableBlueCarsScrollButton", "enableRedCarsScrollButton", "enableBlueHelmetsScrollButton", "enableRedHelmetsScrollButton", "enableArenasScrollButton" })
			Set(menu, button, Child(root, button, typeof(RectTransform)));
		return menu;
	}

	/// <summary>
	/// Steps the list right once per step, with one unit of engine time after each, then returns
	/// the tile at the list's current index.
	/// </summary>
	static CarSelectionScrollViewItem Pick(GameObject view, int steps)
	{
		var list = view.GetComponent<ScrollViewBehavior>();
		for (int i = 0; i < steps; i++)
		{
			list.OnRightClick();
			Engine.Run(1);
		}
		return list.ObjectAtIndex(list.CurrentItem, false).GetComponent<CarSelectionScrollViewItem>();
	}

	[Fact]
	public void GarageWritesTheChosenCarHelmetAndArenaAndALockedCarDisablesStart()
	{
		Start();
		var cars = new[] { Car(7, Rarity.Common), Car(8, Rarity.Common), Car(9, Rarity.Common), Car(11, Rarity.Common), Car(30, Rarity.Rare) };
		var helmets = new[] { Item<HelmetContentInfoScriptable>(ItemType.Helmet, 1, Rarity.Common, UnlockedBy.SlotMachine) };
		var arenas = new ContentInfoScriptable[5];
		for (int id = 1; id <= 5; id++) arenas[id - 1] = Item<ArenaContentInfoScriptable>(ItemType.Level, id, Rarity.Common, UnlockedBy.SlotMachine);
		Boot(cars, helmets, arenas);
		GameManager.Instance.selectedGameMode = GameMode.Classic;
		MatchSettings.Instance.p2AIOn = true;
		new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		CarSelectionMenu menu = Garage();
		menu.gameObject.SetActive(true);
		Engine.Run(0.1f);
		Assert.Equal(0, MatchSettings.Instance.P1Car);
		// With player 2 on AI, the red car list stays hidden.
		Assert.False(menu.scrollViewCarsRed.activeSelf);
		Assert.True(menu.startGameButton.GetComponent<SoundButton>().interactable);

		Pick(menu.scrollViewCarsBlue, 1);
		Assert.Equal(7, MatchSettings.Instance.P1Car);
		Pick(menu.scrollViewHelmetsBlue, 1);
		Assert.Equal(1, MatchSettings.Instance.p1Helmet);
		// Two steps along the arenas land on arena 2.
		Pick(menu.scrollViewArenas, 2);
		Assert.Equal(2, MatchSettings.Instance.level);
		Assert.True(menu.startGameButton.GetComponent<SoundButton>().interactable);

		// From car 7, four more steps pass 8, 9 and 11 and land on 30. Car 30 is not owned, so its
		// tile reads "locked" and Start becomes non-interactable.
		Assert.Equal("locked", Pick(menu.scrollViewCarsBlue, 4).nameObj.GetComponent<Text>().text);
		Assert.Equal(30, MatchSettings.Instance.P1Car);
		Assert.False(menu.startGameButton.GetComponent<SoundButton>().interactable);
		menu.OnClickPlay();
		// With a locked car chosen, Play does not move the game to the Main scene.
		Assert.NotEqual(Utils.Scenes.Main, GameManager.Instance.activeScene);
		AssertNoException();
	}

	[Fact]
	public void WinPrizesSliderOpensTheMenuOnThePrizeMachineAboveTheMainMenu()
	{
		Start();
		Boot(new ContentInfoScriptable[0]);
		MenuHandler menus = null;
		Engine.RegisterScene("Menu", () =>
		{
			new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			var canvas = new GameObject("Canvas");
			// The canvas stays inactive while MenuHandler and both screens are attached, so its
			// start-up sees both screen fields set.
			canvas.SetActive(false);
			menus = canvas.AddComponent<MenuHandler>();
			menus.mainMenuObj = Child(canvas, "Main", typeof(Animator), typeof(MenuScreenBase));
			menus.PrizeMachineObj = Child(canvas, "PrizeMachine", typeof(Animator), typeof(MenuScreenBase));
			menus.mainMenuObj.SetActive(false);
			menus.PrizeMachineObj.SetActive(false);
			canvas.SetActive(true);
		});
		var scene = new GameObject("Scene");
		// The scene object is inactive, so BaseScene's start-up never runs and only the slider
		// handler is exercised.
		scene.SetActive(false);
		scene.AddComponent<BaseScene>().OnClickWinPrizesSlider();
		Engine.Run(1);

		Assert.Equal(Utils.Scenes.Menu, GameManager.Instance.activeScene);
		Assert.True(menus.PrizeMachineObj.activeSelf);
		Assert.False(menus.mainMenuObj.activeSelf);
		// The menu opens on the prize machine, with the main menu queued beneath it in this order.
		Assert.Equal(new[] { Menus.Main, Menus.PrizeMachine }, GameManager.Instance.initialMenuOrder);
		AssertNoException();
	}
}
