/*
 * Ids of the game's content (cars, helmets, arenas, arena parts, ammo, effects) and its content
 * classifications. Ids are saved as ints and compared with literal numbers in the code: the start
 * content is cars 7, 8, 9, 11, 15, helmets 1, 5, 13, 14, 24 and arenas 1, 2, 7, 19, 21; the
 * starter pack holds car 1, helmet 105 and arena 116; the tutorial drives car 19 with helmet 1
 * and its opponents wear helmet 165; car and helmet 25 count as unicorn kills; helmet 999 is the
 * golden helmet sold in the store.
 * The battle mode's opponents drive cars 2, 3 and 4; the mission stadiums stand in arenas 1, 41,
 * 52, 54, 61, 77, 98, 99 and 137; the arena pack the store bubble names holds arenas 151 to 153;
 * the shop's pack info buttons, the Obdelia info and the new-content popup of the main menu list
 * further cars, helmets and arenas. Ids the code names without a name are called after their
 * number.
 */
public enum CarID
{
	None = 0,
	monster = 1,
	car_2 = 2,
	car_3 = 3,
	car_4 = 4,
	old_formula = 7,
	bobcat_tractor = 8,
	tractor = 9,
	ambulance = 11,
	car_15 = 15,
	phoenix = 19,
	unicorn = 25,
	car_41 = 41,
	car_53 = 53,
	car_54 = 54,
	car_57 = 57,
	car_60 = 60,
	car_81 = 81,
	car_82 = 82,
	car_83 = 83,
	car_84 = 84,
	car_86 = 86,
	car_89 = 89,
	car_90 = 90,
	car_91 = 91,
	car_92 = 92,
	car_93 = 93,
	car_94 = 94,
	car_108 = 108,
	car_110 = 110,
	car_113 = 113,
	car_116 = 116,
	car_124 = 124,
	car_125 = 125,
	car_138 = 138,
	car_139 = 139,
	car_140 = 140,
	car_143 = 143,
	car_144 = 144,
	car_145 = 145,
	car_146 = 146,
	car_162 = 162,
	car_163 = 163,
	car_164 = 164,
	car_165 = 165,
	car_166 = 166,
	car_173 = 173,
	car_174 = 174,
	car_175 = 175,
	car_176 = 176,
	car_177 = 177,
	car_178 = 178,
	car_179 = 179,
	car_180 = 180,
	car_181 = 181,
	car_182 = 182,
	car_183 = 183,
	car_184 = 184,
	car_185 = 185,
	car_186 = 186,
	car_187 = 187,
	car_188 = 188,
	car_195 = 195,
	car_196 = 196,
	car_197 = 197,
	car_198 = 198,
	car_212 = 212,
	car_213 = 213
}

public enum HelmetID
{
	None = 0,
	biker = 1,
	helmet_5 = 5,
	helmet_10 = 10,
	helmet_13 = 13,
	helmet_14 = 14,
	helmet_19 = 19,
	helmet_23 = 23,
	helmet_24 = 24,
	unicorn = 25,
	helmet_42 = 42,
	helmet_58 = 58,
	helmet_59 = 59,
	helmet_60 = 60,
	helmet_61 = 61,
	helmet_62 = 62,
	helmet_65 = 65,
	helmet_66 = 66,
	helmet_67 = 67,
	helmet_68 = 68,
	helmet_69 = 69,
	helmet_70 = 70,
	helmet_83 = 83,
	helmet_85 = 85,
	helmet_104 = 104,
	helmet_105 = 105,
	helmet_112 = 112,
	helmet_116 = 116,
	helmet_117 = 117,
	helmet_118 = 118,
	helmet_119 = 119,
	helmet_123 = 123,
	helmet_125 = 125,
	helmet_126 = 126,
	helmet_127 = 127,
	helmet_129 = 129,
	helmet_155 = 155,
	helmet_156 = 156,
	helmet_157 = 157,
	helmet_158 = 158,
	helmet_159 = 159,
	helmet_160 = 160,
	helmet_161 = 161,
	helmet_162 = 162,
	helmet_163 = 163,
	helmet_165 = 165,
	helmet_941 = 941,
	helmet_948 = 948,
	helmet_949 = 949,
	helmet_953 = 953,
	helmet_958 = 958,
	helmet_960 = 960,
	golden = 999
}

public enum LevelID
{
	None = 0,
	arena_1 = 1,
	arena_2 = 2,
	arena_3 = 3,
	arena_4 = 4,
	arena_5 = 5,
	arena_7 = 7,
	arena_19 = 19,
	arena_21 = 21,
	arena_41 = 41,
	arena_45 = 45,
	arena_52 = 52,
	arena_54 = 54,
	arena_61 = 61,
	arena_62 = 62,
	arena_63 = 63,
	arena_64 = 64,
	arena_65 = 65,
	arena_66 = 66,
	arena_67 = 67,
	arena_68 = 68,
	arena_77 = 77,
	arena_84 = 84,
	arena_86 = 86,
	arena_87 = 87,
	arena_88 = 88,
	arena_89 = 89,
	arena_90 = 90,
	arena_98 = 98,
	arena_99 = 99,
	arena_104 = 104,
	arena_112 = 112,
	arena_116 = 116,
	arena_117 = 117,
	arena_120 = 120,
	arena_121 = 121,
	arena_122 = 122,
	arena_137 = 137,
	arena_141 = 141,
	arena_142 = 142,
	arena_143 = 143,
	arena_144 = 144,
	arena_145 = 145,
	arena_151 = 151,
	arena_152 = 152,
	arena_153 = 153,
	arena_154 = 154,
	arena_155 = 155,
	arena_156 = 156,
	arena_157 = 157,
	arena_158 = 158,
	arena_159 = 159,
	arena_160 = 160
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
