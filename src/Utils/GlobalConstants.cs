/*
 * Fixed numbers the game's rules share: the level's size in world units, the physics step and
 * tuning ratios, the content every new player starts with, duplicate rewards in bolts, and a few
 * costs, rewards and limits. Values no caller implies are plain defaults (noted where so).
 */
using System;

namespace Utils
{
	public static class GlobalConstants
	{
		// The spike walls stand at x = ±275 and objects past ±260 are brought back, so the level
		// is a little wider than 550; its height gives it a 4:3 shape (a plain choice).
		public const float LevelWidthInPixels = 552f;
		public const float LevelHeightInPixels = 414f;
		// Unity's default physics step; explosion forces are scaled by Time.fixedDeltaTime / this.
		public const float FixedDeltaTime = 0.02f;
		// Scales the cars' tuning fields; 1 keeps them as set on the prefabs.
		public const float TyreVelocityRatio = 1f;
		public const float BodyRotationSpeedRatio = 1f;
		public const float BodyTorqueRatio = 1f;
		// Height above the level's bottom edge below which a helmet is out (a plain default).
		public const float DefaultMinWaterLevel = 40f;

		// Five cars, five helmets and five arenas; not counted as won items (GameManager).
		public static readonly int[] startCars = { 7, 8, 9, 11, 15 };
		public static readonly int[] startHelmets = { 1, 5, 13, 14, 24 };
		public static readonly int[] startArenas = { 1, 2, 7, 19, 21 };

		// Bolts for a duplicate item by rarity (plain defaults, rising with rarity).
		public const int DUPLICATE_COMMON_RARITY_DUST = 5;
		public const int DUPLICATE_RARE_RARITY_DUST = 15;
		public const int DUPLICATE_LEGENDARY_RARITY_DUST = 50;

		public static readonly TimeSpan STARTER_PACK_DURATION = TimeSpan.FromDays(3);
		// Firebase Analytics accepts at most 25 parameters per event.
		public const int FIREBASE_PARAMETERS_MAX_AMOUNT = 25;
		// Plain defaults.
		public const int FBLikeRewardAmount = 100;
		public const int INTERSTITIAL_COIN_REWARD = 10;
		public const int PRIZE_MACHINE_COST = 100;
	}

	public static class Constants
	{
		public static class Time
		{
			public const int SecondsInDay = 24 * 60 * 60;
		}
	}
}
