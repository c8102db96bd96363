/*
 * Ids of the game's content (cars, helmets, arenas, arena parts, ammo, effects) and its content
 * classifications. Ids are saved as ints and compared with literal numbers in the code: the start
 * content is cars 7, 8, 9, 11, 15, helmets 1, 5, 13, 14, 24 and arenas 1, 2, 7, 19, 21; the
 * starter pack holds car 1, helmet 105 and arena 116; the tutorial drives car 19 with helmet 1;
 * car and helmet 25 count as unicorn kills; helmet 999 is the golden helmet sold in the store.
 */
public enum CarID
{
	None = 0,
	monster = 1,
	old_formula = 7,
	bobcat_tractor = 8,
	tractor = 9,
	ambulance = 11,
	phoenix = 19,
	unicorn = 25
}

public enum HelmetID
{
	None = 0,
	biker = 1,
	unicorn = 25,
	golden = 999
}

public enum LevelID
{
	None = 0
}

public enum ArenaBackgroundID
{
	Default,
	Halloween,
	Winter,
	Motordrome,
	Dinosaur,
	Robots,
	Football,
	China,
	ChinaNight,
	Summer_2017,
	ObdeLia
}

public enum ArenaForeGroundID
{
	None
}

public enum ArenaElementID
{
	None,
	LeftSpikeWall,
	RightSpikeWall
}

public enum ArenaPropID
{
	None,
	WhiteCapStoneBlockTiny
}

public enum AmmoID
{
	Bullet,
	Firework,
	Krampus,
	Boss
}

public enum ParticleEffectID
{
	None,
	FireworkImpactSmoke
}

// Ranks after Achievement count as Legendary in the collection filter.
public enum Rarity
{
	None,
	Common,
	Rare,
	Legendary,
	Achievement,
	IAP,
	Baseball,
	Boss,
	CommonObdelia,
	RareObdelia,
	EpicObdelia,
	LegendaryObdelia
}

public enum CountryCodes
{
	None,
	CN
}

public enum CarTags
{
	None
}

public enum CollectionCategory
{
	Cars,
	Helmets,
	Arenas
}

public enum CurrencyType
{
	Coins,
	Keys,
	Bolts,
	HotBolts,
	Tickets,
	HotTickets
}

public enum ButtonStateID
{
	Available,
	NotAvailable
}

// The player level at which a feature opens (ModeSelectionMenu, EnterRaidBossButton).
public enum UnlockedContentWithPlayerLevel
{
	None = 0,
	Missions = 2,
	RaidBoss = 2,
	Koth = 3,
	DailyTrial = 4
}
