using System;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static GameSetup;

[Collection("Engine")]
public class EconomyTests : IDisposable
{
	public void Dispose() => Stop();

	static PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	// Boots the managers in a fresh save folder; a second boot in that folder is a returning player.
	static void Boot(bool returning = false)
	{
		Start();
		Managers();
		Engine.Run(3);
		if (!returning) return;
		string folder = Application.persistentDataPath;
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Managers();
		Engine.Run(3);
	}

	// Helmets as the content asset lists them; the level counts every helmet the player owns beyond the start ones.
	static void Helmets(UnlockedBy unlockedBy, Rarity rarity, int firstId, int count)
	{
		var helmets = new ContentInfoScriptable[count];
		for (int i = 0; i < count; i++)
		{
			helmets[i] = ScriptableObject.CreateInstance<HelmetContentInfoScriptable>();
			Set(helmets[i], "_itemType", ItemType.Helmet);
			Set(helmets[i], "_id", firstId + i);
			Set(helmets[i], "_localizationKey", "helmet_" + (firstId + i));
			Set(helmets[i], "_gameAvailibility", unlockedBy);
			Set(helmets[i], "_rarity", rarity);
		}
		Set(Content, "_helmetContentInfoEntries", helmets);
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// The daily reward popup with its three five-day strips, inactive until shown.
	static DailyRewardPopup RewardPopup()
	{
		var root = new GameObject("DailyRewardPopup");
		root.SetActive(false);
		var popup = root.AddComponent<DailyRewardPopup>();
		popup.closeButton = Child(root, "Close");
		popup.spinButton = Child(root, "Spin");
		popup.exclamationBubble = Child(root, "Bubble", typeof(Animator));
		popup.timeUntilRewardObj = Child(root, "Timer");
		Child(popup.timeUntilRewardObj, "Label", typeof(Text));
		popup.spinLights = new GameObject[5];
		popup.sparkles = new ParticleSystem[5];
		for (int i = 0; i < 5; i++)
		{
			popup.spinLights[i] = Child(root, "Light" + i);
			popup.sparkles[i] = Child(root, "Sparkle" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		}
		GameObject[] panels = new GameObject[3];
		for (int p = 0; p < 3; p++)
		{
			panels[p] = Child(root, "Days" + p, typeof(RectTransform), typeof(Animator));
			for (int d = 1; d <= 5; d++)
			{
				GameObject day = Child(panels[p], "Day" + d);
				foreach (string image in new[] { "BaseImage", "Glow", "CheckMark", "RewardImage", "Coin" }) Child(day, image, typeof(Image));
				foreach (string text in new[] { "DayLabel", "RewardLabel" }) Child(day, text, typeof(Text));
			}
		}
		popup.firstSetOfDaysPanel = panels[0];
		popup.nextSetOfDaysPanel = panels[1];
		popup.nextSetOfDaysAnimatedPanel = panels[2];
		return popup;
	}

	static string Label(DailyRewardPopup popup, int panel, int day, string label) =>
		popup.transform.Find("Days" + panel + "/Day" + day + "/" + label).GetComponent<Text>().text;

	[Fact]
	public void ReturningPlayerGetsTheFirstDaysCoinsAndTheCountdown()
	{
		Boot(returning: true);
		DailyRewardPopup popup = RewardPopup();
		Assert.Same(popup, Data.dailyReward.TryGetDailyRewardPopup(popup));
		popup.gameObject.SetActive(true);
		Engine.Run(4);

		Assert.Equal(100, Data.coins);
		Assert.Equal(1, Data.dailyReward.consecutiveDays);
		Assert.Equal(GameManager.Instance.today.Date.AddDays(1), Data.dailyReward.nextRewardTime);
		Assert.Equal("1", Label(popup, 0, 1, "DayLabel"));
		Assert.Equal("100", Label(popup, 0, 1, "RewardLabel"));
		Assert.Equal("150", Label(popup, 0, 2, "RewardLabel"));
		Assert.True(popup.transform.Find("Days0/Day1/CheckMark").GetComponent<Image>().enabled);
		Assert.True(popup.spinButton.activeSelf);
		Assert.StartsWith("next_reward_in ", popup.timeUntilRewardObj.transform.Find("Label").GetComponent<Text>().text);
		AssertNoException();
	}
}
