/*
 * Plays the game through the host's scene engine and its text command runner to check three flows
 * end to end: campaign mission pools, the superstar daily calendar, and the event calendar, where
 * days are bought with tickets. Each test calls Start, which gives it a fresh temporary data
 * folder, reloads the Menu scene and hands the player legendary cars and arenas. Play then feeds
 * "click", "wait" and "hit" lines to Commands.Run. Car and Slot turn the AI car, the player car or
 * a calendar date into the object paths those lines use. The static output writer is shared by
 * Play and the checks, and Start replaces it, so Play belongs after Start.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Serializer;
using Xunit;

// Campaign missions from the mission pools, and the superstar and event calendars' days, played through the host.
public class CalendarTests
{
	/// <summary>
	/// Single throws unless exactly one helmet sits in a car with the given AI flag, so the match
	/// must hold one AI car and one player car. The helmet's parent name becomes the first segment
	/// of a "hit" path, as in "X/Helmet".
	/// </summary>
	static string Car(bool ai) => UnityEngine.Object.FindObjectsOfType<HelmetBehavior>().Single(h => h.GetComponentInParent<CarBehavior>().AIControlled == ai).transform.parent.name;

	/// <summary>
	/// Start assigns a new writer, so text written during an earlier test does not carry over into
	/// this one's checks.
	/// </summary>
	static StringWriter output;

	// A new player who owns enough cars and arenas for the given level.
	static void Start(int level)
	{
		// This runs ahead of the reset and the Menu load, so a new temporary folder is already the
		// data path for whatever those steps read or save.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		// Advances the engine by 1, the same unit the "wait" lines use, so the Menu scene and
		// singletons such as GameManager.Instance exist before the code below uses them.
		Engine.Run(1);
		output = new StringWriter();
		GameManager gman = GameManager.Instance;
		// The level assertion at the end of Start depends on these cars and the arenas below being
		// owned and legendary when RefreshPlayerLevel runs.
		foreach (int id in new[] { 2, 3, 4, 19 }) {
			gman.GetCar(id).rarity = Rarity.Legendary;
			PlayerDataManager.Instance.PlayerData.openCarIds.Add(id);
		}
		foreach (int id in new[] { 3, 4, 5 }) {
			// Arena rarity is written by field name through GameSetup.Set, so renaming "_rarity"
			// on the level type breaks this setup.
			GameSetup.Set(gman.GetLevel(id), "_rarity", Rarity.Legendary);
			PlayerDataManager.Instance.PlayerData.openLevelIds.Add(id);
		}
		// Recomputes the level after the collection changed. Without this call, PlayerLevel could
		// still hold the value computed from the starting save.
		gman.RefreshPlayerLevel();
		// The tests ask for level 2 (mission pool and event calendar) or level 4 (superstar
		// calendar).
		Assert.True(gman.PlayerLevel >= level);
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
		// Any text written by any of the lines fails the test here. The message shows that text,
		// so a mistyped path surfaces at the Play call that ran it.
		Assert.Equal("", output.ToString());
	}

	[Fact]
	public void AMissionWonFromThePoolMenuIsSavedAsCompletedWithItsReward()
	{
		Start(2);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		// The "wait" after each click lets the screen transition finish before the next path is
		// looked up.
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/missionButton", "wait 1",
			"click MissionPoolMenu/playButton", "wait 1", "click MissionMenu/Play", "wait 2", "click Canvas/TutorialButton", "wait 1");
		Assert.Equal(20001, MissionManager.Instance.Mission.MissionID);
		// Read after the match has started, so the difference taken after the rounds isolates what
		// the match itself paid.
		int coins = data.coins;
		// Each round brings the AI car's helmet into contact with the player car's body, then
		// waits 5. After five rounds the mission-complete bar must be showing.
		for (int round = 0; round < 5; round++) {
			Play("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", "wait 5");
		}
		Assert.True(GameObject.Find("missionCompleteBar").activeInHierarchy);
		// The coins paid during the match, before any reward is chosen. For example, 300 coins
		// before and 340 after gives 40.
		int matchCoins = data.coins - coins;

		Play("click missionCompleteBar/NormalReward", "wait 2");

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(MissionManager.Instance.IsMissionCompleted(20001));
		// The normal reward adds 50 on top of the match coins. With the numbers above, 300 + 40 +
		// 50 = 390.
		Assert.Equal(coins + matchCoins + 50, data.coins);
		Assert.Equal(5, data.keys);
		var classic = (MissionPool)data.missionPools[0];
		Assert.Contains(20001, classic.finishedMissionIds);
		// Winning the first mission of the classic pool raises the unlocked count to 2.
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.True(GameObject.Find("Canvas/MissionMenu").activeSelf);
	}

	// The day slot of the calendar screen for the given date, clicked by its path as a tap would.
	static string Slot(string screen, DateTime date) =>
		screen + "/Days/" + GameObject.Find(screen + "/Days").GetComponentsInChildren<DACalendarSlot>().Single(s => s.dayNumber == date.Day && s.myMissionDate == date.Date).name;

	[Fact]
	public void TodaysSuperstarMissionIsPlayedFromItsSlotAndTheDayIsMarked()
	{
		Start(4);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		DateTime today = GameManager.Instance.today.Date;
		// Read before the menus open, so it can be compared with the mission the slot actually
		// starts.
		int id = MissionManager.Instance.GetMissionIDFromDate(today);
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/dailyTrialButton", "wait 1");
		Play("click " + Slot("SuperstarStadiumMenu", today), "wait 1");
		// Tapping today's slot leaves it Open and shows the day's mission card, whose play button
		// is clicked next.
		Assert.Equal(DailyMissionStatus.Open, GameObject.Find(Slot("SuperstarStadiumMenu", today)).GetComponent<DACalendarSlot>().DailyMissionStatus);

		Play("click DailyMissionCard/cardObject/playButton", "wait 2");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(id, MissionManager.Instance.Mission.MissionID);
		Assert.Equal(Utils.MissionType.Calendar, GameManager.Instance.currentMissionType);
		// Starting the day's mission already records it as unlocked, before the match is played.
		Assert.Contains(id, data.unlockedDailyMissions);
		Play("click Canvas/TutorialButton", "wait 1");
		for (int round = 0; round < 5; round++) {
			Play("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", "wait 5");
		}
		Play("click missionCompleteBar/NormalReward", "wait 2");

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(MissionManager.Instance.IsMissionCompleted(id));
		Assert.Contains(id, data.completedDailyMissions);
		// The slot is looked up again by path because the Menu scene was left for Game and then
		// entered again.
		Assert.Equal(DailyMissionStatus.Completed, GameObject.Find(Slot("SuperstarStadiumMenu", today)).GetComponent<DACalendarSlot>().DailyMissionStatus);
	}

	[Fact]
	public void ADaysDoubleRewardPaysTheAdsCoinsOnTopOfTheNormalReward()
	{
		Start(4);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		DateTime today = GameManager.Instance.today.Date;
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/dailyTrialButton", "wait 1");
		Play("click " + Slot("SuperstarStadiumMenu", today), "wait 1", "click DailyMissionCard/cardObject/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1");
		for (int round = 0; round < 5; round++) {
			Play("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", "wait 5");
		}
		ChooseMissionReward reward = GameObject.Find("missionCompleteBar").GetComponent<ChooseMissionReward>();
		// Both reward labels are parsed as integers, so a label holding anything but a plain
		// number throws and fails the test.
		int normal = int.Parse(reward.normalRewardText.text), doubled = int.Parse(reward.doubleRewardText.text);
		Assert.True(doubled > normal, doubled + " against " + normal);
		int coins = data.coins;

		Play("click missionCompleteBar/DoubleReward", "wait 2");

		// The double choice pays the doubled figure alone, not doubled plus normal. For example,
		// with 500 coins, normal 40 and doubled 80, the balance becomes 580.
		Assert.Equal(coins + doubled, data.coins);
	}

	[Fact]
	public void AnEventDayIsBoughtWithTicketsAndItsMissionStarted()
	{
		Start(2);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		DateTime today = GameManager.Instance.today.Date;
		// The event calendar's mission for the same date is looked up with CalendarType.Event,
		// which keeps it apart from the superstar calendar.
		int id = MissionManager.Instance.GetMissionIDFromDate(today, Utils.CalendarType.Event);
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/eventStadiumButton", "wait 1");
		int tickets = data.eventCurrency;
		Assert.Equal(RemoteSettingsManager.Instance.EventCalendarInitialTickets, tickets);
		// The five info popups are dismissed in order through button1Obj. Each is found by its
		// numbered clone name, which fixes the count at five.
		for (int popup = 1; popup <= 5; popup++) {
			Play("click eventCalendarInfoPopup" + popup + "(Clone)/button1Obj", "wait 1");
		}
		// Today's event slot starts Locked until it is bought.
		Assert.Equal(DailyMissionStatus.Locked, GameObject.Find(Slot("EventCalendar", today)).GetComponent<DACalendarSlot>().DailyMissionStatus);

		// button2Obj on the unlock popup confirms the purchase.
		Play("click " + Slot("EventCalendar", today), "wait 1", "click unlockEventMissionPopup(Clone)/button2Obj", "wait 1");
		// The present-day price is taken from the balance. For example, 10 tickets at a price of 3
		// leaves 7.
		Assert.Equal(tickets - RemoteSettingsManager.Instance.EventCalendarOpeningPrizePresentDay, data.eventCurrency);
		Assert.Contains(id, data.unlockedEventMissions);
		Assert.Equal(DailyMissionStatus.Open, GameObject.Find(Slot("EventCalendar", today)).GetComponent<DACalendarSlot>().DailyMissionStatus);

		Play("click EventCalendar/DailyMissionCard/cardObject/playButton", "wait 2");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(id, MissionManager.Instance.Mission.MissionID);
	}

	[Fact]
	public void AnEventDayDearerThanTheTicketsLeftIsRefusedWithTheTicketOffer()
	{
		Start(2);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		DateTime today = GameManager.Instance.today.Date;
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/eventStadiumButton", "wait 1");
		for (int popup = 1; popup <= 5; popup++) {
			Play("click eventCalendarInfoPopup" + popup + "(Clone)/button1Obj", "wait 1");
		}
		// Adding 1 minus the current balance leaves exactly one ticket whatever the start: with 10
		// tickets the change is -9, and with 0 it is +1.
		data.AddEventCurrency(1 - data.eventCurrency, Utils.EventCurrencySinkOrSource.EventCalendarPlay, "");

		Play("click " + Slot("EventCalendar", today), "wait 1");

		Assert.Equal(1, data.eventCurrency);
		Assert.DoesNotContain(MissionManager.Instance.GetMissionIDFromDate(today, Utils.CalendarType.Event), data.unlockedEventMissions);
		Assert.Equal(DailyMissionStatus.Locked, GameObject.Find(Slot("EventCalendar", today)).GetComponent<DACalendarSlot>().DailyMissionStatus);
		Assert.Null(GameObject.Find("unlockEventMissionPopup(Clone)"));
		// Show writes the scene's listing into the shared writer. That is why the assertion below
		// looks for the ticket offer's text there and does not call Play.
		Commands.Show(output);
		Assert.Contains("text   /Canvas/eventCurrencyIapPopupPrefab(Clone)/descriptionObj: get_more_tickets", output.ToString());
		Assert.Null(GameObject.Find("EventCalendar/DailyMissionCard"));
	}

	// A device whose recorder is supported, so the mission card's replay cards are in use.
	class SupportedRecorder : IVideoRecorder
	{
		public bool IsSupported() => true;
		public void StartRecording() { }
		public void PauseRecording() { }
		public void ResumeRecording() { }
		public void StopRecording() { }
		public void PlayLastRecording(Action onPlaybackFinished = null) { }
	}

	[Fact]
	public void TheDaysReplayCardsAskForReplaysAndShowTheFailure()
	{
		Start(4);
		// Installed before the menus open, so the day card built by the slot tap sees a supported
		// recorder.
		GameManager.Instance.VideoRecordingManager.videoRecorder = new SupportedRecorder();
		DateTime today = GameManager.Instance.today.Date;
		Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/dailyTrialButton", "wait 1");
		Play("click " + Slot("SuperstarStadiumMenu", today), "wait 1");

		DailyMissionCard card = GameObject.Find("SuperstarStadiumMenu/DailyMissionCard").GetComponent<DailyMissionCard>();
		// Both the recording card and the featured card must be active and have a video fetcher,
		// yet show nothing: a clear spinner and thumbnail, empty holder text and a disabled sound
		// button.
		foreach (ReplayCard replay in new[] { card.replayCardRecord, card.replayCardFeatured }) {
			Assert.True(replay.gameObject.activeInHierarchy);
			Assert.NotNull(replay.GetComponent<EveryplayVideoFetcher>());
			Assert.Equal(Color.clear, replay.LoadingSpinner.color);
			Assert.Equal(Color.clear, replay.thumb.color);
			Assert.Equal("", replay.recordHolder.text);
			Assert.False(replay.GetComponentInChildren<SoundButton>().enabled);
		}
	}
}
