/*
 * Reports the player's achievements to the store's game service, owned by GameManager. Progress
 * of an achievement is the value reached against the value it needs (one for one-off deeds);
 * the best progress is kept and sent when it grows, while the player is signed in. An
 * achievement type given with a number (a stadium, a boss) names one achievement per number.
 * Initialize sends what was reached before the player signed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
	public enum AchievementType
	{
		DefeatBoss,
		HitByMine,
		HitByUfo,
		LoseAllWheels,
		ShootSelf,
		SurviveTime,
		UnlockStadium,
		WinArenasFromCasino,
		WinCarsFromCasino,
		WinHelmetsFromCasino,
		WinItemsFromCasino
	}

	static readonly Dictionary<AchievementType, int> Required = new Dictionary<AchievementType, int>
	{
		{ AchievementType.SurviveTime, 120 },
		{ AchievementType.WinArenasFromCasino, 10 },
		{ AchievementType.WinCarsFromCasino, 10 },
		{ AchievementType.WinHelmetsFromCasino, 10 },
		{ AchievementType.WinItemsFromCasino, 30 }
	};

	readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

	public void Initialize()
	{
		foreach (KeyValuePair<string, double> achievement in new Dictionary<string, double>(_progress))
		{
			Report(achievement.Key, achievement.Value);
		}
	}

	public void SetAchievementValue(AchievementType type, int value)
	{
		int required;
		if (!Required.TryGetValue(type, out required))
		{
			required = 1;
		}
		Progress(type.ToString(), Mathf.Clamp01((float)value / required) * 100.0);
	}

	public void CompleteAchievementType(AchievementType type, int value)
	{
		Progress(type + "_" + value, 100.0);
	}

	void Progress(string id, double progress)
	{
		double best;
		if (progress <= 0 || (_progress.TryGetValue(id, out best) && best >= progress))
		{
			return;
		}
		_progress[id] = progress;
		Report(id, progress);
	}

	void Report(string id, double progress)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress(id, progress, success => { });
		}
	}
}
