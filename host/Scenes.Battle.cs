/*
 * The scene data of local two-player, football and battle mode: the garage's event play button
 * and the event soccer template, the football arenas with their ball, goals, score counter and score overlay, the
 * helmet shield, the battle menu's deck, helmet and play buttons with its opponent names, and the
 * battle panel's intro car slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using ZENBERA.Menu;

public static partial class Scenes
{
	/* The arenas of the soccer pack, played as football fields. */
	static readonly int[] footballArenas = { 151, 152, 153 };
	static readonly int[] winterCars = { 7, 83, 84 };

	static partial void BattleMenu(GameObject canvas, MenuHandler handler)
	{
		CarSelectionMenu garage = handler.carSelectionMenuObj.GetComponent<CarSelectionMenu>();
		/* Event soccer: two players on a football field, paid with an event ticket. */
		GameObject playEvent = garage.transform.Find("playButtonEvent").gameObject;
		playEvent.AddComponent<SoundButton>().onClick.AddPersistentListener(garage, "OnClickPlayEvent");
		var soccer = ScriptableObject.CreateInstance<MissionTemplate>();
		Fill(soccer);
		soccer.name = soccer.missionName = "event_soccer";
		soccer.gameMode = GameMode.Football;
		soccer.levelPool = footballArenas.Select(id => (LevelID)id).ToArray();
		soccer.carPoolP1 = new[] { (CarID)cars[3] };
		soccer.carPoolP2 = new[] { (CarID)cars[4] };
		soccer.helmetPoolP1 = new[] { (HelmetID)helmets[0] };
		soccer.helmetPoolP2 = new[] { (HelmetID)helmets[1] };
		Set(garage, "eventTemplates", new[] { new EventMissionTemplate { requiredGameMode = GameMode.EventSoccer, missionTemplate = soccer,
			elementsEnabled = new GameObject[0], elementsDisabled = new GameObject[0] } });
		BattleDeck(handler.battleModeMenu);
	}

	/* The battle menu: three garage slots (and two shut), the helmet slot, the shuffle and play buttons, and the names the matchmaking draws. */
	static void BattleDeck(GameObject menu)
	{
		BattleModeMenu battle = menu.GetComponent<BattleModeMenu>();
		Set(battle, "_deckButtons", Enumerable.Range(1, 5).Select(i => {
			GameObject slot = Child(menu, "ItemGarageButton" + i, typeof(Image), typeof(SoundButton));
			GameObject mask = Child(slot, "CarMask");
			DeckButton deck = slot.AddComponent<DeckButton>();
			Set(deck, "_iconMap", ScriptableObject.CreateInstance<IconMap>());
			Set(deck, "_garageDoor", Child(mask, "GarageDoor").AddComponent<SmoothPositionAnimation>());
			Set(deck, "_carThumb", Child(mask, "CarThumb", typeof(Image)).GetComponent<Image>());
			Set(deck, "_rarityBorder", Child(mask, "CarRarity", typeof(Image)).GetComponent<Image>());
			Set(deck, "_themeBorder", slot.GetComponent<Image>());
			Set(deck, "_decorationBorder", Child(slot, "Decoration", typeof(Image)).GetComponent<Image>());
			Set(deck, "_lockedThemeMarker", Child(slot, "LockedThemeMarker", typeof(Image)).GetComponent<Image>());
			Set(deck, "_requirementCircle", Child(slot, "RequirementCircle", typeof(Image)).GetComponent<Image>());
			Set(deck, "_carNumber", i);
			return deck;
		}).ToArray());
		var names = ScriptableObject.CreateInstance<OpponentNamePool>();
		Set(names, "_prefixes", new List<string> { "Mr", "Big", "Lil" });
		Set(names, "_firstParts", new List<string> { "Turbo", "Rusty", "Crash", "Nitro", "Bumper" });
		Set(names, "_secondaryParts", new List<string> { "Wheels", "Driver", "Rider", "Smasher" });
		Set(names, "_suffixes", new List<string> { "X", "Pro", "Jr" });
		Set(battle, "_namePool", names);
		Child(menu, "Play", typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(battle, "OnCLickPlay");
	}

	static partial void BattleGame(GameObject canvas, GameUI ui)
	{
		/* The football fields' score overlay slides its end bars in on this scene's sliders; its prizes button is the win prizes bar's. */
		GameObject prizes = ui.panelSliders.GetComponent<SliderPanel>().winPrizesBar.buttonObj;
		foreach (ContentInfoScriptable arena in content.ArenaContentInfoEntries.Where(a => footballArenas.Contains(a.ID))) {
			FootballModeUI overlay = arena.Prefab.transform.Find("FootballModeUI").GetComponent<FootballModeUI>();
			overlay.sliderPanel = ui.panelSliders;
			overlay.prizesSoundButton = prizes.GetComponent<SoundButton>();
			overlay.prizesImage = prizes.GetComponent<Image>();
		}
		/* The battle panel's intro and game-over rows: five car slots a side. */
		ZENBERA.Game.BattleModeUI battle = ui.panelBattleUI.GetComponent<ZENBERA.Game.BattleModeUI>();
		foreach ((string field, Transform row) in new[] { ("_blueCars", battle.transform), ("_redCars", battle.transform),
			("_gameOverBlueCars", battle.transform.Find("_blueCarsContainer")), ("_gameOverRedCars", battle.transform.Find("_redCarsContainer")) }) {
			Set(battle, field, Enumerable.Range(0, 5).Select(i => Child(row.gameObject, field.Substring(1) + i, typeof(Image))).ToArray());
		}
	}

	static partial void BattleContent(ContentInfoReferences refs)
	{
		/* Winter cars, the theme the battle deck's first slot asks for. */
		foreach (ContentInfoScriptable car in refs.CarContentInfoEntries.Where(c => winterCars.Contains(c.ID))) {
			Set(car, "_theme", LevelTheme.Winter);
		}
		foreach (Arena arena in refs.ArenaContentInfoEntries.Where(a => footballArenas.Contains(a.ID)).Select(a => a.Prefab.GetComponent<Arena>())) {
			FootballField(arena);
		}
	}

	/* A football field: the ball at the centre, a goal at each end scoring for the player who attacks it, the score counter and the out-of-bounds area below. */
	static void FootballField(Arena arena)
	{
		arena.isFootballArena = true;
		arena.theme = LevelTheme.Football;
		/* The field's score overlay: its texts, a star a goal for each side and the spinner on the star just lit (its end bars are the Game scene's sliders). */
		FootballModeUI overlay = Child(arena.gameObject, "FootballModeUI", typeof(RectTransform), typeof(Animator)).AddComponent<FootballModeUI>();
		overlay.scoreText = Child(overlay.gameObject, "scoreText", typeof(Text));
		overlay.winText = Child(overlay.gameObject, "winText", typeof(Text));
		overlay.daSportsLogo = new Sprite { name = "daSportsLogo" };
		GameObject blueStars = Child(overlay.gameObject, "BlueStars"), redStars = Child(overlay.gameObject, "RedStars");
		overlay.p1BlancStars = Stars(blueStars, "Blank");
		overlay.p1ScoreStars = Stars(blueStars, "Score");
		overlay.p2BlancStars = Stars(redStars, "Blank");
		overlay.p2ScoreStars = Stars(redStars, "Score");
		overlay.blueSpinner = Child(overlay.gameObject, "blueSpinner", typeof(Image));
		overlay.redSpinner = Child(overlay.gameObject, "redSpinner", typeof(Image));
		GameObject ball = Child(arena.gameObject, "Ball", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Football), typeof(BallExplosion));
		ball.layer = LayerMask.NameToLayer("Football");
		ball.transform.localPosition = new Vector3(0, 2, 0);
		ball.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "ball" };
		ball.GetComponent<Football>().alternativeBall = new Sprite { name = "ball_alternative" };
		ball.GetComponent<BallExplosion>().explosionPrefab = Engine.Prefab("BallExplosion");
		ScoreCounter counter = Child(arena.gameObject, "ScoreCounter").AddComponent<ScoreCounter>();
		counter.ball = ball;
		counter.ballHiddenPosition = Child(arena.gameObject, "BallHiddenPosition");
		counter.ballHiddenPosition.transform.localPosition = new Vector3(0, -100, 0);
		GameObject outOfBounds = Child(arena.gameObject, "OutOfBounds", typeof(PolygonCollider2D));
		outOfBounds.transform.localPosition = new Vector3(0, -60, 0);
		outOfBounds.GetComponent<PolygonCollider2D>().isTrigger = true;
		outOfBounds.AddComponent<FootballOB>().game = counter;
		foreach ((string name, float x, int scorer) in new[] { ("GoalLeft", -200f, 2), ("GoalRight", 200f, 1) }) {
			GameObject goal = Child(arena.gameObject, name, typeof(PolygonCollider2D));
			goal.tag = "FootballGoal";
			goal.transform.localPosition = new Vector3(x, 0, 0);
			goal.GetComponent<PolygonCollider2D>().isTrigger = true;
			FootballGoal scoring = goal.AddComponent<FootballGoal>();
			scoring.game = counter;
			scoring.scoringPlayer = scorer;
		}
	}

	static partial void BattleResources()
	{
		/* The shield an immune helmet wears (football helmets are immune). */
		GameObject shield = Engine.Prefab("HelmetShieldEffect");
		shield.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "helmet_shield" };
		Resources.Register("Level Items/HelmetShieldEffect", shield);
	}
}
